/*
 * Declares an attribute with no properties, so only its presence on a member can carry meaning.
 */
using System;

namespace garviNia.TemplateDir
{
    class RestOptionalFieldAttribute : Attribute
    {
        public RestOptionalFieldAttribute()
            : base()
        { }
    }
}
