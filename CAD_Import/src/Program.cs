/*
 * Creates the class named CAD_Import_TopSolid_ plus args[0] and returns its Do result as the exit
 * code.
 */
using System;

class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		var import = (CAD_Import_Base)Activator.CreateInstance(Type.GetType("CAD_Import_TopSolid_" + args[0]));
		return import.Do();
	}
}
