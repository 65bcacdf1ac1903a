/*
 * Plain data holder pairing a probability with a list of phoneme strings.
 */
using System.Collections.Generic;

namespace AI
{
    public class AI_PhonemeData
    {
        public double phonemeProb;
        public List<string> phonemeLst;
    }
}
