/*
 * Value kinds for part attributes; written to XML by name.
 */
using System;

namespace MelveVel
{
    public enum AttributeType
    {
        Real,
        String,
        Integer
    }
}
