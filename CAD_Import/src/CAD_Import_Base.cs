/*
 * Imports a STEP file named by the cad_file environment variable into TopSolid and opens the first
 * resulting document. The constructor connects to the kernel, Design and Drafting hosts, then
 * decodes the application version into four fields. Do reads those fields to choose between the
 * plain import and the overridable options import, and both imports look up the importer index
 * through GetFilterId_STP. The finalizer disconnects, in reverse order, only the hosts whose
 * connect flag was set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TopSolid.Kernel.Automating;

class CAD_Import_Base
{
    /// <summary>
    /// Version parts are filled by InitApiVersion. If connecting fails before that call, they stay
    /// 0 and Do takes the plain import path.
    /// </summary>
    int m_apiVerMajor = 0;
    int m_apiVerMinor = 0;
    int m_apiVerSub = 0;
    int m_apiVerSP = 0;
    protected static string ms_filter_stp = ".stp";
    protected static string ms_filter_sat = ".sat";
	/// <summary>
	/// Each flag is set only after its Connect call returns, so the finalizer disconnects just the
	/// hosts that actually connected.
	/// </summary>
	private bool m_bConnect = false;
	private bool m_bDesignConnect = false;
	private bool m_bDraftConnect = false;

	private void ImportStepFile(ref string cadFile, ref List<DocumentId> importedDocs)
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

                //
                //on veut la liste des projets en date
                //
                List<PdmObjectId> projectIdList = TopSolidHost.Pdm.GetProjects(true, false);
                //
                //on va chercher l'id de l'objet qui représente un fichier projet
                //
                string sProjectId = string.Empty;
                // Only the first project in the returned list is used as the import target.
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
                    importedDocs = TopSolidHost.Documents.Import(filter, cadFile, idProject, out List<string> logs, out List<DocumentId> files);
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

    /// <summary>
    /// The base version only empties the list, so Do reports a failed import unless a subclass
    /// overrides this method.
    /// </summary>
    protected virtual void ImportStepFileWithOptions(ref string cadFile,ref List<DocumentId> importedDocs)
    {
		importedDocs.Clear();

	}

    public int Do()
    {
		int bRet = 0;
		try
		{
			//
			// Open the document
			//
			string cadFile = Environment.GetEnvironmentVariable("cad_file");

			List<DocumentId> importedDocs = new List<DocumentId>();
            // Only version 7.17 or later within major 7 takes the options path; for example, 7.16
            // or any 8.x version uses ImportStepFile.
            if (m_apiVerMajor == 7 && m_apiVerMinor >= 17)
            {

                //
                // Import it
                //
                ImportStepFileWithOptions(ref cadFile, ref importedDocs);
            }
            else
            {

                //
                // Import it
                //
                ImportStepFile(ref cadFile, ref importedDocs);

            }

            // Only the first imported document is opened. A return of 1 means it was opened, while
            // 0 covers both import failure and exceptions.
            if (importedDocs.Count > 0)
            {
                //
                // Open it in TopSolid
                //
                var importedDoc = importedDocs[0];
				TopSolidHost.Documents.Open(ref importedDoc);
				bRet = 1;

			}
			else
			{
				MessageBox.Show("Failed to import document", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.ToString(), null, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		return bRet;

	}

	protected CAD_Import_Base()
	{
		//
		// Connect to TopSolid kernel
		//
		try
		{
			TopSolidHost.Connect();
			m_bConnect = true;

			//
			// Connect to TopSolid Design
			//
			TopSolid.Cad.Design.Automating.TopSolidDesignHost.Connect();
			m_bDesignConnect = true;

			//
			// Connect to TopSolid Drafting
			//
			TopSolid.Cad.Drafting.Automating.TopSolidDraftingHost.Connect();
			m_bDraftConnect = true;

			InitApiVersion();
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.ToString(), null, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	/// <summary>
	/// Disconnects in the reverse of the connect order, each in its own try, so one failure does
	/// not skip the rest.
	/// </summary>
	~CAD_Import_Base()
    {

        //
        // Disconnect from TopSolid kernel
        //
        try
        {
			if (m_bDraftConnect == true)
				TopSolid.Cad.Drafting.Automating.TopSolidDraftingHost.Disconnect();
			m_bDraftConnect = false;
		}
		catch (Exception)
		{
		}

		try
		{
			if (m_bDesignConnect == true)
				TopSolid.Cad.Design.Automating.TopSolidDesignHost.Disconnect();
			m_bDesignConnect = false;
		}
		catch (Exception)
		{
		}

		try
		{
			if (m_bConnect == true)
				TopSolidHost.Disconnect();
			m_bConnect = false;
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Splits the packed version from the right: three digits of SP, three of Sub, two of Minor,
	/// and the rest is Major. For example, 717003012 gives SP 12, Sub 3, Minor 17, Major 7.
	/// </summary>
	private void InitApiVersion()
    {
        int version = TopSolidHost.Application.Version;

        int divVal = 1000;
        m_apiVerSP = version % divVal;
        version /= divVal;

        divVal = 1000;
        m_apiVerSub = version % divVal;
        version /= divVal;


        divVal = 100;
        m_apiVerMinor = version % divVal;
        version /= divVal;

        m_apiVerMajor = version;
    }

    protected int GetFilterId_STP()
    {
        //
        // Get filter
        //
        int filter = GetFilterId(ms_filter_stp);
        // From 7.7 on within major 7 the found index is reduced by one. For example, a match at 5
        // returns 4, a match at 0 becomes -1 and a miss becomes -2, and callers reject both
        // negatives with their >= 0 check.
        if (m_apiVerMajor == 7)
        {
            if(m_apiVerMinor >= 7)
			{
				filter -= 1;
			}
        }
        return filter;
    }

    protected int GetFilterId(string filter)
    {
        int filterId = -1;

        // An empty filter skips the search and returns -1.
        if (filter != string.Empty)
        {
            // Get the number of importers
            int importerCount = TopSolidHost.Application.ImporterCount;
            // The outer loop stops at the first importer with a match, so the lowest index wins.
            for (int i = 0; i < importerCount && filterId < 0; ++i)
            {
                // Get the extensions related to each importer
                string importerName = string.Empty;
                TopSolidHost.Application.GetImporterFileType(i, out importerName, out string[] extensions);

                for (int j = 0; j < extensions.Length; ++j)
                {
                    // Seek the searched file extension among each extension
                    string extension = extensions[j];
                    // Extensions are lowercased before an exact compare, so the filter must be
                    // lowercase and include the leading dot, as ms_filter_stp does.
                    extension = extension.ToLower();
                    if (extension == filter)
                    {
                        filterId = i;
                        break;
                    }
                }
            }
        }

        return filterId;
    }

}
