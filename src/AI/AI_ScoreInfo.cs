/*
 * Plain data holder for three float scores and two lists of float probabilities.
 */
using System.Collections.Generic;

namespace AI
{
    public class AI_ScoreInfo
    {
        public float total_score;
        public float accuracy_score;
        public float fluency_score;
        public List<float> ref_probs;
        public List<float> phoneme_probs;
    }
}
