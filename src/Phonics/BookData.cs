using System.Collections.Generic;

namespace Phonics
{
    public class BookData : TableDataBase
    {
        /// <summary>
        /// Key under which BookDataTable stores this book; -1 until set.
        /// </summary>
        public int bookSeq= -1;
        public int textbook_no = -1;

        public string book_info = "";
        public string book_name = "";

        public int cnttVer = 1; //컨텐츠 버전
        public int trialCnt = 3;    //유닛 처음 열 때 나타나는 도전횟수 초기값
        /// <summary>
        /// Example: 0.8 turns a 10 second step limit into 8 seconds.
        /// </summary>
        public float timeRate = 1.0f;   //퀴즈단계별 컨텐츠의 제한시간 * 이 비율로 계산됨. 학년별로 좀 쉽거나 어렵게 해주기 위해서.

        public List<Unit> arrUnit = new List<Unit>();   //unit

        public int level;   //학년. 0~6 : 초1~초6, 0~2 : 중1~중3
        public int GetSeq()
        {
            return bookSeq;
        }

        /// <summary>
        /// Returns the first unit with that no, or null.
        /// </summary>
        public Unit GetUnitByNo(int s_unitNo)
        {
            int k = 0;
            for (k = 0; k < arrUnit.Count; k++)
            {
                if (arrUnit[k].no == s_unitNo)
                    return arrUnit[k];
            }
            return null;
        }

        private bool isLoaded = false;
        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }
            set
            {
                this.isLoaded = value;
            }
        }
    }
}
