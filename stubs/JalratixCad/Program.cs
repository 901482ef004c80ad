// Stand-in for the JalratixCad CAD program, not the program itself: it serves the import pipe that
// MelveVel.Service.RunImport talks to, and prints the part that it would import.
using System;
using System.IO.Pipes;
using System.Xml;
using MelveVel;

class Program
{
    static void Main()
    {
        string pipeName = "JALRATIX_CAD3D_IMPORT_" + Environment.ProcessId;
        while (true)
        {
            using var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut);
            pipe.WaitForConnection();
            var ss = new StreamString(pipe);
            ss.WriteString("JALRATIX_CAD3D_READY");
            string command = ss.ReadString();
            string xmlPath = ss.ReadString();

            var xml = new XmlDocument();
            xml.Load(xmlPath);
            XmlElement root = xml.DocumentElement;
            Console.WriteLine(command + ": " + root["short_descr"].InnerText + ", vendor id " + root["vendor_id"].InnerText + ", file " + root["file"].InnerText);
            foreach (XmlElement attr in root["attributes"].ChildNodes)
            {
                Console.WriteLine("  " + attr.Name + " (" + attr.GetAttribute("type") + ") = " + attr.InnerText);
            }

            ss.WriteString("IMPORT_STARTED");
            ss.WriteString("IMPORT_DONE");
        }
    }
}
