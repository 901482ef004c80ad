/*
 * Sends a part to a running JalratixCad process. RunImport writes the part to a temporary XML
 * file, finds the first JalratixCad process, and passes the file's path over that process's named
 * pipe. The file must be complete before its path is sent, so CreateXMLFromData runs first. Any
 * exception turns into a false result, while null data or no running process still return true.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Security.Principal;
using System.IO;
using System.IO.Pipes;
using System.Xml;

namespace MelveVel
{
    public static class Service
    {
        /// <summary>
        /// Returns false only when something throws; a missing process skips the pipe without
        /// changing the result.
        /// </summary>
        public static bool RunImport(ITENADOImport data)
        {
            bool result = true;
            try
            {
                if (data != null)
                {
                    // A fresh GUID name keeps separate imports from sharing one file.
                    string tempXml = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                    CreateXMLFromData(data, tempXml);

                    string jalratixPID = findJalratixCadProcess();
                    if (!string.IsNullOrEmpty(jalratixPID))
                    {
                        // The pipe name carries the process ID, so it targets the first
                        // JalratixCad process found.
                        string pipeName = "JALRATIX_CAD3D_IMPORT_" + jalratixPID;
                        using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation))
                        {
                            if (pipeClient != null)
                            {
                                // Waits up to 10000 ms; on timeout Connect throws and the catch
                                // returns false.
                                pipeClient.Connect(10000);
                                if (pipeClient.IsConnected)
                                {
                                    var ss = new StreamString(pipeClient);
                                    // The first message from the pipe is read and discarded before
                                    // the command and path are written.
                                    ss.ReadString();

                                    ss.WriteString("IMPORT_TC3DIMPORT_INTERFACE");
                                    ss.WriteString(tempXml);

                                    // JalratixCad's two replies are read and not checked.
                                    ss.ReadString();
                                    ss.ReadString();
                                }
                                pipeClient.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        private static string findJalratixCadProcess()
        {
            // Matches by process name without extension; with several instances, only the first in
            // the array is used.
            Process[] processes = Process.GetProcessesByName("JalratixCad");
            if (processes.Length > 0)
            {
                return processes[0].Id.ToString();
            }

            return "";
        }

        private static void CreateXMLFromData(ITENADOImport data, string targetFile)
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlNode rootNode = xmlDocument.CreateElement("root");
            xmlDocument.AppendChild(rootNode);

            //Create the required xml structure
            XmlNode shortDescNode = xmlDocument.CreateElement("short_descr");
            XmlNode vendorNode = xmlDocument.CreateElement("vendor_id");
            XmlNode fileNode = xmlDocument.CreateElement("file");
            XmlNode attributesNode = xmlDocument.CreateElement("attributes");

            shortDescNode.InnerText = data.ShortDescription;
            vendorNode.InnerText = data.VendroPartID;
            fileNode.InnerText = data.File;

            rootNode.AppendChild(shortDescNode);
            rootNode.AppendChild(vendorNode);
            rootNode.AppendChild(fileNode);
            rootNode.AppendChild(attributesNode);

            // For example, Name "Length", Value 2.5, Type Real becomes <Length
            // type="Real">2.5</Length>, with the value text from ToString under the current
            // culture.
            foreach(PartAttribute attr in data.Attributes)
            {
                // The attribute name is the element name, so a name that is not a valid XML name
                // throws and RunImport returns false.
                var attrNode = xmlDocument.CreateElement(attr.Name);
                attrNode.InnerText = attr.Value.ToString();
                XmlAttribute typeAttr = xmlDocument.CreateAttribute("type");
                // Stores the enum member's name, such as Integer, not its number.
                typeAttr.Value = Enum.GetName(typeof(AttributeType), attr.Type);
                attrNode.Attributes.Append(typeAttr);

                attributesNode.AppendChild(attrNode);
            }

            // OpenWrite does not truncate an existing file; the GUID path is new on each call.
            using (StreamWriter writer = new StreamWriter(File.OpenWrite(targetFile),Encoding.UTF8))
            {
                xmlDocument.Save(writer);
                writer.Close();
            }
        }
    }
}
