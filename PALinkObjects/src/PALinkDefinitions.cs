/*
 * Declares a class with no fields or methods, only an empty parameterless constructor.
 */
using Utilities;

namespace PALinkObjects
{
    public class PALinkDefinitions
    {
        public PALinkDefinitions()
        {
        }
    }
}
