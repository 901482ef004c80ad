using System.Collections.Generic;
using System.Windows.Forms;
using TopSolid.Kernel.Automating;

/// <summary>
/// Imports STEP files with the IMPORTS_PMI option forced on, so manufacturing annotations are
/// imported too.
/// </summary>
class CAD_Import_TopSolid_7_8 : CAD_Import_Base
{
	protected override void ImportStepFileWithOptions(ref string cadFile, ref List<DocumentId> importedDocs)
	{
		importedDocs.Clear();


		//
		// Check if CAD file is valid
		//
		if (cadFile != null)
		{

			//
			// Get the filter for CAD Step files
			//
			int filter = GetFilterId_STP();
			if (filter >= 0)
			{
				// The options come from the importer itself. They are changed locally and passed
				// to ImportWithOptions.
				List<KeyValue> options = TopSolidHost.Application.GetImporterOptions(filter);

				//
				//on recherche si l'argument "IMPORTS_PMI" existe deja dans les options
				//

				for (int i = 0; i < options.Count; i++)
				{

					if (options[i].Key == "IMPORTS_PMI")
					{
						options.RemoveAt(i); //si on le trouve on le supprime
											 //
											 //je ne sait pas comment le remplacer, il m'est impossible de modifier la liste des options disponible
											 //

					}
				}
				//
				//on ajoute normalement l'option "IMPORTS_PMI"
				//
				options.Add(new KeyValue("IMPORTS_PMI", "True"));


				//
				//on veut la liste des projets en date
				//
				List<PdmObjectId> projectIdList = TopSolidHost.Pdm.GetProjects(true, false);
				//
				//on va chercher l'id de l'objet qui représente un fichier projet
				//
				string sProjectId = string.Empty;
				// As in the base import, the first project is used. Without one, importedDocs
				// stays empty and Do reports the failure.
				if (projectIdList.Count > 0)
				{
					//
					//on prend le premier projet qu'on trouve
					//
					sProjectId = projectIdList[0].Id;
					PdmObjectId idProject = new PdmObjectId(sProjectId);

					//
					// Import STEP file into current project
					//
					importedDocs = TopSolidHost.Documents.ImportWithOptions(filter, options, cadFile, idProject, out List<string> logs, out List<DocumentId> files);
				}
				else
				{
					MessageBox.Show("Please open or create a project.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}


			}
			else
			{
				MessageBox.Show("Failed to get filter", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

		}
		else
		{
			MessageBox.Show("CAD file invalid (NULL)!", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

	}
}
