/*
 * Holds a title and a note that are set once in the constructor and then only read. The detail
 * view uses lists of these for its brief grid and its attribute table.
 */
using System;

namespace Bramenia
{
    /// <summary>
    /// 名称/值对
    /// </summary>
    class KeyValue
    {
        private String strTitle;
        private String strNote;

        public KeyValue(String title, String note)
        {
            strTitle = title;
            strNote = note;
        }
        public String Title
        {
            get { return strTitle; }
        }
        public String Note
        {
            get { return strNote; }
        }
    }
}
