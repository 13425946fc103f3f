/*
 * Enumerates choices for reading text from an XML node; an unset value equals XNTO_FirstText, not
 * XNTO_Default.
 */
namespace DRADAVAN
{
    public enum XmlNodeTextOption
    {
        XNTO_FirstText = 0,
        XNTO_AllText,
        XNTO_InnerText,
        XNTO_InnerXml,
        XNTO_FirstChildValue,
        XNTO_FirstChildInnerText,
        XNTO_FirstChildInnerXml,
        XNTO_Default
    }
}
