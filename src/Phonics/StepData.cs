using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// One step text row; step_seq is its key in StepDataTable.
    /// </summary>
    public class StepData
    {
        public int step_seq;  //스텝 시퀀스
        public string stepvalue = "";  //예: [Watch]::[Listen to the story and watch the pictures.]

        public int GetSeq()
        {
            return this.step_seq;
        }

    }
}
