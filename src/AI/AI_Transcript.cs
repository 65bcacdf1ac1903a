/*
 * Plain data holder pairing a transcript string with a confidence value.
 */
namespace AI
{
    public class AI_Transcript
    {
        public double confidence = 0.0;
        public string transcript = string.Empty;
    }
}
