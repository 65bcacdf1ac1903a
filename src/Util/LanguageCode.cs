/*
 * Defines the language codes as integer constants, so they can serve as case labels, as in
 * DateUtil's switch.
 */
namespace Util
{
    public class LanguageCode
    {
        public const int KOREAN                     =   1;
        public const int ENGLISH                    =   2;
        public const int CHINESE                    =   3;
        public const int JAPANESE                   =   4;
    }
}
