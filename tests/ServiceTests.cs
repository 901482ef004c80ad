/*
 * Checks Service.RunImport against the JalratixCad stub run as a separate process, a part whose
 * attribute name makes RunImport return false, and the length-prefixed framing of StreamString.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using MelveVel;
using Xunit;

public class ServiceTests
{
    class Part : ITENADOImport
    {
        public ImportType ImportType => ImportType.Import3D;
        public string ShortDescription => "Shaft";
        public string VendroPartID => "SH-7";
        public string File => "/parts/shaft.stp";
        public IReadOnlyCollection<PartAttribute> Attributes { get; set; }
    }

    [Fact]
    public void RunImport_SendsThePartToARunningJalratixCad()
    {
        // Climbs four folders from the test's output directory to the stub's Debug build, which
        // must already be built for net10.0.
        string standIn = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "../../../../stubs/JalratixCad/bin/Debug/net10.0/JalratixCad"));
        // Redirects the stub's output so the test can read what it printed for the part. The stub
        // serves a pipe named after its own process id.
        var jalratix = Process.Start(new ProcessStartInfo(standIn) { UseShellExecute = false, RedirectStandardOutput = true });
        bool result;
        try
        {
            result = Service.RunImport(new Part
            {
                Attributes = new[] { new PartAttribute("Length", 12, AttributeType.Integer), new PartAttribute("Finish", "polished", AttributeType.String) }
            });
        }
        finally
        {
            // Kills the stub in finally because it loops forever serving connections. The
            // ReadToEnd below returns only once the stub's output closes.
            Process.GetProcessById(jalratix.Id).Kill();
        }

        Assert.True(result);
        string printed = jalratix.StandardOutput.ReadToEnd();
        // The stub prints the first string it reads, then the short_descr, vendor_id and file
        // elements of the XML it loads.
        Assert.Contains("IMPORT_TC3DIMPORT_INTERFACE: Shaft, vendor id SH-7, file /parts/shaft.stp", printed);
        Assert.Contains("Length (Integer) = 12", printed);
        Assert.Contains("Finish (String) = polished", printed);
    }

    [Fact]
    public void RunImport_ReturnsFalseForAnAttributeNameThatIsNoXmlName()
    {
        // "2 holes" begins with a digit and holds a space, so it is not a valid XML name. The test
        // expects false with no stub started.
        Assert.False(Service.RunImport(new Part { Attributes = new[] { new PartAttribute("2 holes", 2, AttributeType.Integer) } }));
    }

    [Fact]
    public void StreamString_FramesWithTwoByteLengthHighByteFirstAndUtf16()
    {
        // 129 UTF-16 chars take 258 bytes. The length 258 is 0x0102, written high byte first as 1,
        // 2, and each 'a' follows as 97, 0, for 2 + 258 = 260 bytes in all.
        var stream = new MemoryStream();
        new StreamString(stream).WriteString(new string('a', 129));
        byte[] bytes = stream.ToArray();
        Assert.Equal(new byte[] { 1, 2, (byte)'a', 0 }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });
        Assert.Equal(260, bytes.Length);

        // Rewinds the stream so ReadString reads the same frame back.
        stream.Position = 0;
        Assert.Equal(new string('a', 129), new StreamString(stream).ReadString());
    }
}
