/*
 * Adds nothing, so its options import only clears the list.
 */
using System.Windows.Forms;
using TopSolid.Kernel.Automating;

class CAD_Import_TopSolid_7_6 : CAD_Import_Base
{





}
