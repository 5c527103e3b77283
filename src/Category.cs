/*
 * Defines a node in the category tree that CategoryCtrl builds from the server, with an owner id,
 * an id, a display name, a remembered page number and child nodes.
 */
using System;
using System.Collections.Generic;


namespace Bramenia
{
    class Category
    {
        private String strOwnerID;
        private String strID;
        private String strName;
        /// <summary>
        /// Starts at 0 for every node built by CategoryCtrl.RefreshData; it is kept per node, so
        /// each category holds its own page number.
        /// </summary>
        private long nCurSelPage;
        public String OwnerID
        {
            get
            {
                return strOwnerID;
            }
            set
            {
                strOwnerID = value;
            }
        }
        public String ID
        {
            get
            {
                return strID;
            }
            set
            {
                strID = value;
            }
        }

        public String Name
        {
            get
            {
                return strName;
            }
            set
            {
                strName = value;
            }
        }
        public long CurSelPage
        {
            get
            {
                return nCurSelPage;
            }
            set
            {
                nCurSelPage = value;
            }
        }
        /// <summary>
        /// The getter never returns null: the first read creates an empty list, which lets callers
        /// Add children without checking.
        /// </summary>
        public List<Category> SubCategory
        {
            get
            {
                if (listSubCategory == null)
                {
                    listSubCategory = new List<Category>();
                }
                return listSubCategory;
            }
            set
            {
                // Setting null clears the current list before dropping it, so any caller still
                // holding that list sees it emptied. The next get then creates a fresh list.
                if (value == null && listSubCategory != null)
                {
                    listSubCategory.Clear();
                }
                listSubCategory = value;
            }
        }
        private List<Category> listSubCategory = null;
    }
}
