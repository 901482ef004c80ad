/*
 * Runs the TopSolid importer classes against the TopSolid stub and captures the import and open
 * lines the stub prints to Console.Out. The CAD file path and the project list reach the importer
 * through environment variables. Each test instance makes an empty temp file and sets two
 * projects, and Dispose clears all three variables and deletes the file. Run swaps Console.Out and
 * hooks Application.Idle around a single Do call, then restores both in finally. The boxes field
 * counts the forms closed across every Run of one test, since xUnit makes a new instance for each
 * test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The tests set environment variables and Console.Out, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CadImportTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates the file empty, so the stub's File.Exists check passes and the
    /// document id is the file name without its extension.
    /// </summary>
    readonly string cadFile = Path.GetTempFileName();
    int boxes;

    public CadImportTests()
    {
        Environment.SetEnvironmentVariable("cad_file", cadFile);
        // The stub splits this value on ';', so Parts comes first, and the tests expect imports
        // into Parts.
        Environment.SetEnvironmentVariable("TOPSOLID_PROJECTS", "Parts;Fixtures");
    }

    public void Dispose()
    {
        foreach (string name in new[] { "cad_file", "TOPSOLID_PROJECTS", "TOPSOLID_VERSION" })
            Environment.SetEnvironmentVariable(name, null);
        File.Delete(cadFile);
    }

    /// <summary>
    /// Runs one import on the given TopSolid version, closing and counting each message box it shows.
    /// </summary>
    (int result, string printed) Run(Func<CAD_Import_Base> create, string version)
    {
        Environment.SetEnvironmentVariable("TOPSOLID_VERSION", version);
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        EventHandler close = (sender, e) =>
        {
            // ToArray copies the list first, because closing a form removes it from OpenForms
            // while it is being enumerated.
            foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
            {
                box.Close();
                boxes++;
            }
        };
        Application.Idle += close;
        try
        {
            return (create().Do(), output.ToString());
        }
        finally
        {
            Application.Idle -= close;
            Console.SetOut(stdout);
        }
    }

    [Fact]
    public void Do_ImportsAndOpensOnTopSolid_7_10()
    {
        var (result, printed) = Run(() => new CAD_Import_TopSolid_7_10(), "710000000");

        Assert.Equal(1, result);
        Assert.Equal(0, boxes);
        string document = Path.GetFileNameWithoutExtension(cadFile);
        // There is no ", options" text, so 7_10 imports without an options list.
        Assert.Equal("Import " + cadFile + " into project Parts with importer 0" + Environment.NewLine
            + "Open " + document + Environment.NewLine, printed);
    }

    [Fact]
    public void Do_ImportsWithPmiOnAndOpensOnTopSolid_7_17()
    {
        var (result, printed) = Run(() => new CAD_Import_TopSolid_7_17(), "717012003");

        Assert.Equal(1, result);
        Assert.Equal(0, boxes);
        Assert.Contains("into project Parts with importer 0, options ", printed);
        // The stub offers IMPORTS_PMI=False, so a single IMPORTS_PMI=True token shows that 7_17
        // turned the option on.
        Assert.Equal(new[] { "IMPORTS_PMI=True" }, printed.Split(' ', '\n').Where(word => word.StartsWith("IMPORTS_PMI=")));
        Assert.Contains("Open " + Path.GetFileNameWithoutExtension(cadFile), printed);
    }

    [Fact]
    public void Do_PassesTheStepImporterFoundOn_7_6_AndOneLowerFrom_7_7()
    {
        // The stub lists STEP at index 1: 7_6 passes that index as found, and 7_7 passes 0.
        Assert.Contains("with importer 1", Run(() => new CAD_Import_TopSolid_7_6(), "706000000").printed);
        Assert.Contains("with importer 0", Run(() => new CAD_Import_TopSolid_7_7(), "707000000").printed);
    }

    [Fact]
    public void Do_WarnsAndReturns0_WithoutFileOrProject()
    {
        Environment.SetEnvironmentVariable("cad_file", null);
        Assert.Equal(0, Run(() => new CAD_Import_TopSolid_7_10(), "710000000").result);
        // The boxes count adds up across Runs, so the expected numbers are running totals: 2 with
        // no file, 2 more with no project (4), then 1 for a missing file (5).
        Assert.Equal(2, boxes);

        Environment.SetEnvironmentVariable("cad_file", cadFile);
        Environment.SetEnvironmentVariable("TOPSOLID_PROJECTS", null);
        Assert.Equal(0, Run(() => new CAD_Import_TopSolid_7_17(), "717000000").result);
        Assert.Equal(4, boxes);

        Environment.SetEnvironmentVariable("cad_file", cadFile + ".missing");
        Environment.SetEnvironmentVariable("TOPSOLID_PROJECTS", "Parts");
        var (result, printed) = Run(() => new CAD_Import_TopSolid_7_10(), "710000000");
        Assert.Equal(0, result);
        Assert.Equal(5, boxes);
        Assert.DoesNotContain("Open", printed);
    }
}
