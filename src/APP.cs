/*
 * Turns queued requests into work on the Revit model. Request is a one-slot, thread-safe mailbox:
 * Make stores a RequestId, and Take hands it back while resetting the slot to None.
 * RequestHandler.Execute then runs the taken id inside Revit. DownLoadCompleted loads a downloaded
 * .rfa into the active document. GetFamilyProperty opens the uploaded family in a throwaway
 * project, writes its types and parameter values as JSON for FamilyEvaluationCtrl, uploads the
 * family, saves one type preview as an image and refreshes the evaluation UI. The handler reads
 * paths and state from the shared SystemInfo, FamilyDetailCtrl, FamilyEvaluationCtrl and RevitCtrl
 * instances, so these must be filled before the matching request is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Bramenia
{
    /// <summary>
    /// Holds the ExternalCommandData given to a command; it is null until something assigns it.
    /// </summary>
    class Revit
    {
        public ExternalCommandData CommandData
        {
            get
            {
                return commandData;
            }

            set
            {
                commandData = value;
            }
        }

        private ExternalCommandData commandData = null;
    }

    public class Request
    {
        /// <summary>
        /// Stored as an int so that Interlocked can swap it atomically; None marks an empty slot.
        /// </summary>
        private int m_request = (int)RequestId.None;

        /// <summary>
        /// Atomically returns the pending request and puts None back, so each request is taken at
        /// most once, even when several threads call Take.
        /// </summary>
        public RequestId Take()
        {
            return (RequestId)Interlocked.Exchange(
              ref m_request, (int)RequestId.None);
        }

        /// <summary>
        /// Overwrites any request not yet taken; after two Make calls with no Take between them,
        /// only the later id is seen.
        /// </summary>
        public void Make(RequestId request)
        {
            Interlocked.Exchange(ref m_request, (int)request);
        }
    }

    public static class RequestHandler
    {
        private delegate void DoorOperation(FamilyInstance e);

        /// <summary>
        /// Execute a request within an IExternalEventHandler.
        /// </summary>
        public static void Execute(UIApplication uiapp, RequestId reqest)
        {
            // None and any unlisted id return at once, so no transaction is started.
            switch (reqest)
            {
                case RequestId.None:
                default:
                    {
                        // no operation
                        return;
                    }
                case RequestId.DownLoadCompleted:
                    //下载完成之后，导入RFA
                    using (Transaction trans = new Transaction(uiapp.ActiveUIDocument.Document))
                    {
                        // Loading a family changes the document, so it runs inside a started
                        // transaction; if Start does not report Started, the load is skipped.
                        if (trans.Start("LoadFamily") == TransactionStatus.Started)
                        {
                            // The folder and the title are joined with no separator, so
                            // DownloadPath must already end with one; title Door gives the folder
                            // followed by Door.rfa.
                            string filePath = SystemInfo.Instance.DownloadPath + FamilyDetailCtrl.Instance.CurrentFamily.Title + ".rfa";
                            RevitCtrl.Instance.CommandData.Application.ActiveUIDocument.Document.LoadFamily(filePath);
                            trans.Commit();
                        }
                    }
                    break;
                case RequestId.GetFamilyProperty://获取族的族名 族类型 参数类型
                    // Only Revit ArgumentException is caught here; failures in the preview step
                    // are swallowed further in.
                    try
                    {
                        FamilyEvaluationCtrl.Instance.IsFileUploaded = false;
                        // This transaction on the active document is rolled back rather than
                        // committed; the reading is done in a separate scratch project.
                        using (Transaction trans = new Transaction(uiapp.ActiveUIDocument.Document))
                        {
                            if (trans.Start("GetFamilyProperty") == TransactionStatus.Started)
                            {
                                String famName = "";
                                //生成空文档，导入接口中的文件
                                String tmpPath = SystemInfo.Instance.WorkPath + "tmp.rte";
                                // Creates a new, unsaved project from tmp.rte in the work folder
                                // as a scratch document for reading the uploaded family.
                                Document doc = RevitCtrl.Instance.CommandData.Application.Application.NewProjectDocument(tmpPath);

                                using (Transaction trans_tmp = new Transaction(doc))
                                {
                                    if (trans_tmp.Start("Tmp") == TransactionStatus.Started)
                                    {
                                        String eFilePath = FamilyEvaluationCtrl.Instance.UploadFilePath;
                                        Autodesk.Revit.DB.Family efam = null;
                                        MyFamilyLoadOptions tmpMyFamilyLoadOptions = new MyFamilyLoadOptions();

                                        // efam receives the loaded family, and the null check
                                        // below skips the JSON and the upload when it is not set.
                                        doc.LoadFamily(eFilePath, tmpMyFamilyLoadOptions, out efam);

                                        if (efam != null)
                                        {
                                            famName = efam.Name;
                                            // Maps each parameter name to one value per type, in
                                            // type order; the entry with an empty name holds the
                                            // type names, so every list is a column of one table.
                                            Dictionary<String, List<String>> pm = new Dictionary<string, List<string>>();
                                            foreach (ElementId elementId in efam.GetFamilySymbolIds())
                                            {
                                                FamilySymbol es = efam.Document.GetElement(elementId) as FamilySymbol;
                                                if (!pm.ContainsKey(""))
                                                    pm.Add("", new List<string>());
                                                pm[""].Add(es.Name);
                                                // Parameters are read from the type, so each type
                                                // gets its own values.
                                                foreach (Parameter p in es.GetOrderedParameters())
                                                {
                                                    if (!pm.ContainsKey(p.Definition.Name))
                                                        pm.Add(p.Definition.Name, new List<string>());
                                                    // AsValueString gives the value in display units and
                                                    // can return null, so null is stored as an empty
                                                    // string and the JSON never holds null.
                                                    pm[p.Definition.Name].Add(p.AsValueString() == null ? "" : p.AsValueString());//unit null check
                                                }

                                                // Pads columns this type left short, so they keep
                                                // pace with the type count. For example, if Width is
                                                // read for type A only, after type B the type column
                                                // holds 2 entries and Width holds 1, so Width gets
                                                // an empty second entry.
                                                foreach (List<String> s in pm.Values)
                                                {
                                                    if (s.Count < pm[""].Count)
                                                    {
                                                        s.Add(""); // fill void property value
                                                    }
                                                }
                                            }

                                            bool init = true;
                                            // The JSON is rebuilt from scratch as an object of
                                            // arrays, and JsonConvert.ToString quotes and escapes
                                            // each key and value. Types A and B with Width 10 and
                                            // 20 give {"":["A","B"],"Width":["10","20"]}; init and
                                            // init1 skip the comma before the first key and the
                                            // first value.
                                            FamilyEvaluationCtrl.Instance.PropertyInJson = "{";
                                            foreach (KeyValuePair<String, List<String>> pair in pm)
                                            {
                                                if (init)
                                                {
                                                    init = false;
                                                }
                                                else
                                                    FamilyEvaluationCtrl.Instance.PropertyInJson += ",";

                                                bool init1 = true;
                                                FamilyEvaluationCtrl.Instance.PropertyInJson += Newtonsoft.Json.JsonConvert.ToString(pair.Key) + ":[";
                                                foreach (String v in pair.Value)
                                                {
                                                    if (init1)
                                                    {
                                                        init1 = false;
                                                    }
                                                    else
                                                        FamilyEvaluationCtrl.Instance.PropertyInJson += ",";

                                                    FamilyEvaluationCtrl.Instance.PropertyInJson += Newtonsoft.Json.JsonConvert.ToString(v);
                                                }
                                                FamilyEvaluationCtrl.Instance.PropertyInJson += "]";
                                            }
                                            FamilyEvaluationCtrl.Instance.PropertyInJson += "}";

                                            FamilyEvaluationCtrl.Instance.UploadFamily();
                                        }
                                        // Committing keeps the loaded family in the scratch
                                        // project for the preview step, which opens its own
                                        // transactions.
                                        trans_tmp.Commit();

                                        //插入族生成图片
                                        try
                                        {
                                            // Tries each type in turn until one yields a preview.
                                            // A failure for one type is swallowed, and the next
                                            // type is tried.
                                            foreach (ElementId elementId in efam.GetFamilySymbolIds())
                                            {
                                                using (Transaction trans1 = new Transaction(doc))
                                                {
                                                    if (trans1.Start("transNewFamilyIns") == TransactionStatus.Started)
                                                    {
                                                        FamilySymbol es = efam.Document.GetElement(elementId) as FamilySymbol;//choose familysymbol element
                                                        if (!es.IsActive)
                                                            es.Activate();
                                                        // A new level at elevation 0 hosts the instance; the
                                                        // rollback below removes it along with the instance.
                                                        Level level = Autodesk.Revit.DB.Level.Create(doc, 0);
                                                        try
                                                        {
                                                            // Places an instance at the origin and reads its
                                                            // type parameter, which points to the ElementType
                                                            // whose preview is saved.
                                                            Parameter pa = doc.Create.NewFamilyInstance(new XYZ(0, 0, 0), es, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural)
                                                                .get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_NAME);
                                                            if (pa.StorageType == StorageType.ElementId)
                                                            {
                                                                ElementId ei = pa.AsElementId();
                                                                var ele = doc.GetElement(ei);
                                                                if (ele is ElementType)
                                                                {
                                                                    var eleType = ele as ElementType;
                                                                    //save pic in local
                                                                    System.Drawing.Size size = new System.Drawing.Size(FamilyEvaluationCtrl.Instance.UI.PictureSize.Width / 2, FamilyEvaluationCtrl.Instance.UI.PictureSize.Width / 2);
                                                                    // The preview is square, half the UI picture width
                                                                    // on each side; width 300 gives 150 by 150. Each
                                                                    // save overwrites tmp.jpeg in the image folder.
                                                                    using (System.Drawing.Bitmap bmpPreview = eleType.GetPreviewImage(size))
                                                                        bmpPreview.Save(SystemInfo.Instance.ImagePath + "tmp.jpeg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                                    // Leaves the loop after the first saved preview, so
                                                                    // only one image is written per family.
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                        }

                                                        // Discards the level and the instance before the
                                                        // next type is tried.
                                                        trans1.RollBack();
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                }
                                // The throwaway project is closed unsaved once it has been read.
                                doc.Close(false);
                                // Runs after the scratch project is closed and leaves the active
                                // document as it was.
                                trans.RollBack();

                                MainForm.Instance.TopMost = true;//set to front

                                // The name is empty when no family was loaded.
                                FamilyEvaluationCtrl.Instance.UI.FileName = famName;
                                FamilyEvaluationCtrl.Instance.UI.RefreshAll();
                            }
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentException ex)
                    {
                    }
                    break;
            }
        }
    }
}
