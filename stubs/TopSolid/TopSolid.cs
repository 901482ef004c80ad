// Stand-in for TopSolid's automation API, not TopSolid itself: only the members that CAD_Import calls.
// The running TopSolid is described by environment variables: TOPSOLID_VERSION (packed, as 717012003 for 7.17.12.3)
// and TOPSOLID_PROJECTS (project names split on ';'). Imports and opens are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TopSolid.Kernel.Automating
{
    public static class TopSolidHost
    {
        public static HostApplication Application { get; } = new HostApplication();
        public static HostPdm Pdm { get; } = new HostPdm();
        public static HostDocuments Documents { get; } = new HostDocuments();

        /// <summary>
        /// Connect does nothing in this stub, unlike TopSolid's own, which attaches to a running
        /// TopSolid.
        /// </summary>
        public static void Connect()
        {
        }

        public static void Disconnect()
        {
        }
    }

    public class HostApplication
    {
        static readonly string[][] Importers =
        {
            new[] { "IGES", ".IGS", ".IGES" },
            new[] { "STEP", ".STP", ".STEP" },
            new[] { "ACIS", ".SAT" }
        };

        public int Version => int.Parse(Environment.GetEnvironmentVariable("TOPSOLID_VERSION") ?? "717000000");

        public int ImporterCount => Importers.Length;

        public void GetImporterFileType(int index, out string name, out string[] extensions)
        {
            name = Importers[index][0];
            extensions = Importers[index].Skip(1).ToArray();
        }

        public List<KeyValue> GetImporterOptions(int index)
        {
            return new List<KeyValue> { new KeyValue("IMPORTS_PMI", "False"), new KeyValue("SEWS_FACES", "True") };
        }
    }

    public class HostPdm
    {
        public List<PdmObjectId> GetProjects(bool upToDate, bool includeLibraries)
        {
            string projects = Environment.GetEnvironmentVariable("TOPSOLID_PROJECTS");
            return string.IsNullOrEmpty(projects)
                ? new List<PdmObjectId>()
                : projects.Split(';').Select(name => new PdmObjectId(name)).ToList();
        }
    }

    public class HostDocuments
    {
        public List<DocumentId> Import(int importerIndex, string file, PdmObjectId project, out List<string> logs, out List<DocumentId> documents)
        {
            return ImportWithOptions(importerIndex, null, file, project, out logs, out documents);
        }

        public List<DocumentId> ImportWithOptions(int importerIndex, List<KeyValue> options, string file, PdmObjectId project, out List<string> logs, out List<DocumentId> documents)
        {
            if (!File.Exists(file))
                throw new FileNotFoundException("No such file", file);
            string line = "Import " + file + " into project " + project.Id + " with importer " + importerIndex;
            if (options != null)
                line += ", options " + string.Join(" ", options.Select(option => option.Key + "=" + option.Value));
            Console.WriteLine(line);
            logs = new List<string> { line };
            documents = new List<DocumentId> { new DocumentId(Path.GetFileNameWithoutExtension(file)) };
            return documents;
        }

        public void Open(ref DocumentId document)
        {
            Console.WriteLine("Open " + document.Id);
        }
    }

    public class PdmObjectId
    {
        public PdmObjectId(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public struct DocumentId
    {
        public DocumentId(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public class KeyValue
    {
        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public string Value { get; }
    }
}

namespace TopSolid.Cad.Design.Automating
{
    public static class TopSolidDesignHost
    {
        public static void Connect()
        {
        }

        public static void Disconnect()
        {
        }
    }
}

namespace TopSolid.Cad.Drafting.Automating
{
    public static class TopSolidDraftingHost
    {
        public static void Connect()
        {
        }

        public static void Disconnect()
        {
        }
    }
}
