/*
 * Holds a shared root log source named "Base" for general messages.
 */
namespace FenreLin
{
    public static class OzBase
    {
        public static OzLogSource LogSource = new OzLogSource("Base");
    }


}
