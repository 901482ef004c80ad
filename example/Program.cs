/*
 * Wraps the file path from the first argument in a bracket part and prints the bool that
 * Service.RunImport returns for it.
 */
using System;
using System.Collections.Generic;
using MelveVel;

/// <summary>
/// The caller's part: one bracket, its file taken from the first argument.
/// </summary>
class BracketPart : ITENADOImport
{
    public BracketPart(string file)
    {
        File = file;
    }

    public ImportType ImportType => ImportType.Import3D;
    public string ShortDescription => "Bracket 40x60";
    public string VendroPartID => "BR-4060";
    public string File { get; }
    /// <summary>
    /// Builds a new array on each read, with one attribute of each kind used here: a real, a string
    /// and an integer, each tagged with its matching AttributeType.
    /// </summary>
    public IReadOnlyCollection<PartAttribute> Attributes => new[]
    {
        new PartAttribute("Weight", 0.25, AttributeType.Real),
        new PartAttribute("Material", "S235", AttributeType.String),
        new PartAttribute("Holes", 4, AttributeType.Integer)
    };
}

class Program
{
    static void Main(string[] args)
    {
        Console.WriteLine(Service.RunImport(new BracketPart(args[0])));
    }
}
