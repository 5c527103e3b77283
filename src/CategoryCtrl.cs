/*
 * Keeps one shared tree of categories loaded from the server, together with the currently selected
 * node. RefreshData posts the user token, rebuilds the tree as roots, then second-level
 * categories, then an optional third level, and resets the selection so the next read of
 * CurSelCategory falls back to the first root.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;

namespace Bramenia
{
    class CategoryCtrl
    {
        /// <summary>
        /// Created eagerly when the type is first used, so every caller shares one tree and one
        /// selection.
        /// </summary>
        private volatile static CategoryCtrl _instance = new CategoryCtrl();
        private CategoryCtrl()
        {
        }
        public static CategoryCtrl Instance
        {
            get
            {
                return _instance;
            }
        }
        /// <summary>
        /// Replaced in place by RefreshData rather than reassigned, so a reference taken from
        /// RootCategory stays valid across refreshes.
        /// </summary>
        List<Category> roots = new List<Category>();

        public List<Category> RootCategory
        {
            get
            {
                return roots;
            }
        }

        private Category curSelCate = null;
        /// <summary>
        /// With nothing selected, the getter picks and remembers roots[0]. It therefore expects
        /// RefreshData to have loaded at least one root before it is read.
        /// </summary>
        public Category CurSelCategory
        {
            get
            {
                if (curSelCate == null)
                {
                    curSelCate = roots[0];
                }
                return curSelCate;
            }
            set
            {
                curSelCate = value;
            }
        }
        public void RefreshData()
        {
            try
            {
               //add token
                String sPostData = "{\"uToken\":\""  + UserCtrl.Instance.Token + "\"}";

                // The response's "message" field holds a JSON array as text, so it is parsed again
                // on the next lines instead of being read as a nested array.
                JObject dataJson = (JObject)JsonConvert.DeserializeObject(Http.Post(SystemInfo.Instance.RestServerURL + "bim/categorys.json",sPostData, "BIMC001",System.Text.Encoding.Default));
                
                // Cleared only after the request has returned and been parsed. If a later item is
                // malformed, the roots added before the error stay in the list and the rest are
                // dropped.
                roots.Clear();
               foreach(JObject rootJson in JArray.Parse(dataJson["message"].ToString()))
                { 
                 Category cate = new Category();
                 cate.OwnerID = rootJson["ownerId"].ToString(); 
                 // Roots carry an empty ID and are told apart by OwnerID; every descendant copies
                 // the root's OwnerID.
                 cate.ID = "";
                 cate.Name = rootJson["title"].ToString();
                 cate.CurSelPage = 0;

                 foreach (JObject cateJson in JArray.Parse(rootJson["bimCategoryList"].ToString()))
                {
                    Category cateSub = new Category();
                    cateSub.ID = cateJson["categoryId"].ToString();
                    cateSub.Name = cateJson["categoryName"].ToString();
                    cateSub.OwnerID  = cate.OwnerID;
                    cateSub.CurSelPage = 0;
                    // The third level is optional. A missing "subCategory" key skips it, and a
                    // malformed one is dropped by the inner catch while cateSub is still added to
                    // its root.
                    if (cateJson["subCategory"] != null)
                    {
                        try
                        {
                            foreach (JObject cateSubJson in JArray.Parse(cateJson["subCategory"].ToString()))
                            {
                                Category cateSubSub = new Category();
                                cateSubSub.ID = cateSubJson["categoryId"].ToString();
                                cateSubSub.OwnerID = cate.OwnerID;
                                cateSubSub.Name = cateSubJson["categoryName"].ToString();
                                cateSubSub.CurSelPage = 0;
                                // On a new node this has no visible effect: the next read of
                                // SubCategory creates an empty list, so leaves report zero
                                // children.
                                cateSubSub.SubCategory = null;
                                cateSub.SubCategory.Add(cateSubSub);
                            }
                        }
                        catch (System.Exception e)
                        {
                        }

                    }
                    cate.SubCategory.Add(cateSub);
                }
                    roots.Add(cate);
               }
                // Set after the rebuild so that CurSelCategory picks the new first root rather
                // than a node from the discarded tree.
                curSelCate = null;
            }
            catch (NotSupportedException ex)
            {
                
            }
            catch (System.Net.WebException ex)
            {
                // Only a WebException, such as a timeout thrown by Http.Post, shows a message.
                // Every other failure leaves the tree as far as it was built, without telling the
                // user.
                System.Windows.Forms.MessageBox.Show("网络超时，请先休息一下！","提示");
            }
            catch (System.Exception ex)
            {
            }
        }
    }
}
