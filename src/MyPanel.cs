/*
 * Panel that only stores an Index, which is -1 until set, and a FamilyBriefUI reference in Father;
 * it adds no drawing or behaviour.
 */
using System;
using System.Windows.Forms;

namespace Bramenia
{
    class MyPanel :Panel
    {
        int nIndex = -1;
        FamilyBriefUI father;
        public int Index
        {
            get { return nIndex; }
            set { nIndex = value; }
        }
        public FamilyBriefUI Father
        {
            get { return father; }
            set { father = value; }
        }
    }
}
