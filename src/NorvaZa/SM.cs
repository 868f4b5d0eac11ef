/*
 * Enum embedded as an equivalent COM type; members take implicit values zero to five in declared
 * order.
 */
namespace NorvaZa
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier("6efbbd3c-00b9-4362-b743-443c9203cb97", "NorvaZa.SM")]
    public enum SM
    {
        Default,
        LocalOnly,
        Clone,
        Extended,
        ExternalOnly,
        Invalid
    }
}
