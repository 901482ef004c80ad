/*
 * Adds nothing; inherits the 7_8 import that adds IMPORTS_PMI True.
 */
using System.Windows.Forms;
using TopSolid.Kernel.Automating;

class CAD_Import_TopSolid_7_13 : CAD_Import_TopSolid_7_8
{

}
