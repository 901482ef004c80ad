/*
 * Describes a part to import: its import kind, description, vendor part ID, source file and typed
 * attributes, which Service serialises.
 */
using System.Collections.Generic;

namespace MelveVel
{
    public enum ImportType
    {
        Import2D,
        Import3D
    }

    public interface ITENADOImport
    {
        ImportType ImportType { get; }
        string ShortDescription { get; }
        string VendroPartID { get; }
        string File { get; }
        IReadOnlyCollection<PartAttribute> Attributes { get; }
    }
}
