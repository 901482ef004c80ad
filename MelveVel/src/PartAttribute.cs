/*
 * Holds one attribute's name, value and type, fixed by the constructor since setters are private;
 * Service writes each as one element.
 */
namespace MelveVel
{
    public struct PartAttribute
    {
        public string Name { get; private set; }
        public object Value { get; private set; }
        public AttributeType Type { get; private set; }

        public PartAttribute(string name, object value, AttributeType type)
        {
            Name = name;
            Value = value;
            Type = type;
        }
    }
}
