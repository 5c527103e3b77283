/*
 * Holds one family record's server fields as plain properties, with no checks or conversions.
 * Setters store values as given, and null is accepted.
 */
using System;
using System.Collections.Generic;


namespace Bramenia
{
    class Family
    {
        /// <summary>
        /// A plain flag; nothing in this class reads or changes it.
        /// </summary>
        private Boolean bIsActive;
        /// <summary>
        /// Ids and names are kept as strings exactly as received; nothing here checks their format.
        /// </summary>
        private String strBIMID;
        private String strTitle;
        private String strCategoryID;
        private String strOwnId;
        private String strCategoryName;
        private String strBIMFacilitatorID;
        private String strBIMFacilitatorName;
        /// <summary>
        /// Source, version, precision and cost fields are free-text strings, so any comparison,
        /// such as matching RevitVersion to the running Revit, must parse them first.
        /// </summary>
        private String strSourceType;
        private String strRevitVersion;
        private String strPrecision;
        private String strCostType;
        /// <summary>
        /// Credit, Clicks and Downs look numeric but are stored as strings, so callers must convert
        /// them before doing arithmetic or sorting by number.
        /// </summary>
        private String strCredit;
        private String strClicks;
        private String strDowns;
        private String strLanguage;
        /// <summary>
        /// Stored as text in whatever format the caller supplies; nothing here converts it to a
        /// date.
        /// </summary>
        private String strPublishTime;
        /// <summary>
        /// These path fields hold only locations; no image is loaded or checked here, and
        /// Common.GetImageFromFile returns null for a path it can't read.
        /// </summary>
        private String strPathFacilitatorLogo;
        private String strPathListImage;
        private String strPathCoverImage;
        private String strPathModelImage;
        private String strResourceType;
        /// <summary>
        /// Holds a location only; nothing in this class checks that it exists.
        /// </summary>
        private String strPathResource;
        /// <summary>
        /// Each list is created once with the object and exposed only through a getter. Lists are
        /// therefore never null and are changed in place with Add or Clear, never replaced.
        /// </summary>
        private List<String> listPathThumbImage = new List<String>();
        private List<String> listPathMiddleImage = new List<String>();
        private List<String> listTagName = new List<String>();
        private List<KeyValue> listAttributes = new List<KeyValue>();
        /// <summary>
        /// Its contents come only from callers that add to it; nothing in this class fills it.
        /// </summary>
        private List<String> listNeedUpdataPicName = new List<String>();

        public Boolean IsActive
        {
            get
            {
                return bIsActive;
            }
            set
            {
                bIsActive = value;
            }
        }
        public String BIMID
        {
            get
            {
                return strBIMID;
            }
            set
            {
                strBIMID = value;
            }
        }
        public String Title
        {
            get
            {
                return strTitle;
            }
            set
            {
                strTitle = value;
            }
        }
        public String CategoryID
        {
            get
            {
                return strCategoryID;
            }
            set
            {
                strCategoryID = value;
            }
        }
        public String OwnID
        {
            get
            {
                return strOwnId;
            }
            set
            {
                strOwnId = value;
            }
        }
        public String CategoryName
        {
            get
            {
                return strCategoryName;
            }
            set
            {
                strCategoryName = value;
            }
        }
        public String BIMFacilitatorID
        {
            get
            {
                return strBIMFacilitatorID;
            }
            set
            {
                strBIMFacilitatorID = value;
            }
        }
        public String BIMFacilitatorName
        {
            get
            {
                return strBIMFacilitatorName;
            }
            set
            {
                strBIMFacilitatorName = value;
            }
        }
        public String SourceType
        {
            get
            {
                return strSourceType;
            }
            set
            {
                strSourceType = value;
            }
        }
        public String RevitVersion
        {
            get
            {
                return strRevitVersion;
            }
            set
            {
                strRevitVersion = value;
            }
        }
        public String Precision
        {
            get
            {
                return strPrecision;
            }
            set
            {
                strPrecision = value;
            }
        }
        public String CostType
        {
            get
            {
                return strCostType;
            }
            set
            {
                strCostType = value;
            }
        }
        public String Credit
        {
            get
            {
                return strCredit;
            }
            set
            {
                strCredit = value;
            }
        }
        public String Clicks
        {
            get
            {
                return strClicks;
            }
            set
            {
                strClicks = value;
            }
        }

        public String Downs
        {
            get
            {
                return strDowns;
            }
            set
            {
                strDowns = value;
            }
        }
        public String Language
        {
            get
            {
                return strLanguage;
            }
            set
            {
                strLanguage = value;
            }
        }
        public String PublishTime
        {
            get
            {
                return strPublishTime;
            }
            set
            {
                strPublishTime = value;
            }
        }
        public String PathFacilitatorLogo
        {
            get
            {
                return strPathFacilitatorLogo;
            }
            set
            {
                strPathFacilitatorLogo = value;
            }
        }
        public String PathListImage
        {
            get
            {
                return strPathListImage;
            }
            set
            {
                strPathListImage = value;
            }
        }
        public String PathCoverImage
        {
            get
            {
                return strPathCoverImage;
            }
            set
            {
                strPathCoverImage = value;
            }
        }
        public String PathModelImage
        {
            get
            {
                return strPathModelImage;
            }
            set
            {
                strPathModelImage = value;
            }
        }
        public String ResourceType
        {
            get
            {
                return strResourceType;
            }
            set
            {
                strResourceType = value;
            }
        }
        public String PathResource
        {
            get
            {
                return strPathResource;
            }
            set
            {
                strPathResource = value;
            }
        }
        /// <summary>
        /// Thumbnail and middle-size paths are kept in separate lists, and nothing here keeps their
        /// counts or order in step.
        /// </summary>
        public List<String> ThumbImage
        {
            get
            {
                return listPathThumbImage;
            }
        }
        public List<String> MiddleImage
        {
            get
            {
                return listPathMiddleImage;
            }
        }
        public List<String> TagName
        {
            get
            {
                return listTagName;
            }
        }
        /// <summary>
        /// Entries are KeyValue objects stored in the order callers add them; duplicate keys are
        /// not checked.
        /// </summary>
        public List<KeyValue> Attributes
        {
            get
            {
                return listAttributes;
            }
        }
        /// <summary>
        /// Returns the live list, so anything one caller adds is seen by every other holder of this
        /// Family.
        /// </summary>
        public List<String> NeedUpdataPicName
        {
            get
            {
                return listNeedUpdataPicName;
            }
        }
    }
}
