/*
 * Draws one line of text on a PictureBox and cuts it to the control's width, ending it with "..."
 * when it does not fit. RefreshAll turns the raw text in MyText into the painted string strShow,
 * chosen by Style: plain text, the text wrapped as "价格：…元", or a prefix, a highlighted middle and
 * a suffix. OnPaint then places that string according to Mode. The MyText, MyMode, MyStyle and
 * HighlightColor setters only repaint, so call RefreshAll after changing the text, style, font,
 * width, offset, prefix or suffix, or the shown string will not follow. Index and Father are only
 * stored here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Bramenia
{
    /// <summary>
    /// 只包含文本和图片两部分的Label
    /// </summary>
    class MyLabel : PictureBox
    {
        #region 枚举、变量、属性定义
        public enum Mode
        { Left, Middle, Right }      //显示模式
        public enum Style
        { Normal, Price, PriceHighlight }      //显示样式
        string strMyText;       //文本字符串
        /// <summary>
        /// The string OnPaint draws, written only by RefreshAll; in PriceHighlight style it is just
        /// the middle part, drawn between strPre and strLast.
        /// </summary>
        string strShow = "";
        /// <summary>
        /// Prefix for PriceHighlight style. RefreshAll fills it with 价格： when it is empty, and may
        /// overwrite it with a shortened copy ending in "...", which stays until Prefix is set
        /// again.
        /// </summary>
        string strPre = "";
        /// <summary>
        /// Suffix for PriceHighlight style. It defaults to 元 when empty, and RefreshAll may shorten
        /// it in place or clear it to "" when the earlier parts already fill the width.
        /// </summary>
        string strLast = "";
        Color colorHighlight;       //强调的文本颜色
        Mode mode;          //文本在控件中显示的位置
        Style style;        //强调样式
        FamilyBriefUI father;
        Font ftHightLight;      //强调文本的格式
        /// <summary>
        /// Left margin in pixels. Normal style subtracts it from the room for text, and Left mode
        /// starts Normal and Price text at it; PriceHighlight ignores it.
        /// </summary>
        float fOffsetX;
        int nIndex = -1;
        public float OffsetX
        {
            get { return fOffsetX; }
            set { fOffsetX = value; }
        }
        public Font FontHightLight
        {
            set { ftHightLight = value; }
        }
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
        public string MyText
        {
            get { return strMyText; }
            set
            {
                strMyText = value;
                // Collapses each run of two or more spaces into one, e.g. "a   b" becomes "a b";
                // single spaces, tabs and other whitespace are kept.
                Regex regex = new Regex("[ ]{2,}");
                if (strMyText != null)
                    strMyText = regex.Replace(strMyText, " ");
                // Only repaints the old strShow; RefreshAll recomputes what is shown.
                this.Invalidate();
            }
        }
        public Mode MyMode
        {
            set
            {
                mode = value;
                this.Invalidate();      //重绘控件
            }
        }
        public Style MyStyle
        {
            set
            {
                style = value;
                this.Invalidate();
            }
        }
        public Color HighlightColor
        {
            set
            {
                colorHighlight = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// 特殊样式字符串的前缀
        /// </summary>
        public string Prefix
        {
            set { strPre = value; }
        }
        /// <summary>
        /// 特殊样式字符串的后缀
        /// </summary>
        public string Last
        {
            set { strLast = value; }
        }
        #endregion
        #region EVENT
        /// <summary>
        /// 重新计算内部Label的尺寸
        /// </summary>
        public void RefreshAll()
        {
            // Empty or null text clears strShow, so nothing is painted.
            if (strMyText != null && strMyText.Length > 0)
            {
                Graphics g = this.CreateGraphics();
                if (style == Style.Normal)
                {
                    // Normal style keeps as many leading characters as fit in the width minus the
                    // offset.
                    SizeF sizeText = TextRenderer.MeasureText(strMyText, this.Font);
                    if (this.Width - (int)fOffsetX < sizeText.Width)
                    {
                        SizeF sizeDot = TextRenderer.MeasureText("...", this.Font);
                        // Room left for the kept characters once the width of the dots is
                        // reserved.
                        int nWidth = this.Width - (int)fOffsetX - (int)sizeDot.Width;
                        int i;
                        // Stops at the first prefix length i whose width reaches nWidth; that
                        // prefix already reaches the limit, so one character fewer is kept.
                        // Example: if the first 5 characters reach nWidth, the first 4 plus "..."
                        // are shown; if i is 1, only "..." remains; if no prefix reaches it, i
                        // ends at the text length and all but the last character are kept. The
                        // other styles cut their parts the same way.
                        for (i = 1; i < strMyText.Length; i++)
                        {
                            strShow = strMyText.Substring(0, i);
                            SizeF sizeShow = TextRenderer.MeasureText(strShow, this.Font);
                            if (sizeShow.Width >= nWidth)
                                break;
                        }
                        strShow = strMyText.Substring(0, i - 1) + "...";
                    }
                    else
                        strShow = strMyText;
                }
                else if (style == Style.Price)
                {
                    // Price style applies the same cut to the whole wrapped string, against the
                    // full width with no offset, so 元 goes first and then the digits.
                    string strPrice = "价格：" + strMyText + "元";
                    SizeF sizePrice = TextRenderer.MeasureText(strPrice, this.Font);
                    if (this.Width < sizePrice.Width)
                    {
                        SizeF sizeDot = TextRenderer.MeasureText("...", this.Font);
                        int nWidth = (int)(this.Width - sizeDot.Width);
                        int i;
                        for (i = 1; i < strPrice.Length; i++)
                        {
                            strShow = strPrice.Substring(0, i);
                            SizeF sizeShow = TextRenderer.MeasureText(strShow, this.Font);
                            if (sizeShow.Width >= nWidth)
                                break;
                        }
                        strShow = strPrice.Substring(0, i - 1) + "...";
                    }
                    else
                        strShow = strPrice;
                }
                else if (style == Style.PriceHighlight)
                {
                    // Becomes true once a part has been cut; every later part is then emptied
                    // instead of measured.
                    bool bEnd = false;
                    if (strPre.Length == 0)
                        strPre = "价格：";
                    if (strLast.Length == 0)
                        strLast = "元";
                    string strMidShow = strMyText;
                    // All three parts are measured in this.Font, even though OnPaint may draw the
                    // middle in ftHightLight.
                    SizeF sizePretext = TextRenderer.MeasureText(strPre, this.Font);
                    SizeF sizeMidtext = TextRenderer.MeasureText(strMidShow, this.Font);
                    SizeF sizeLastText = TextRenderer.MeasureText(strLast, this.Font);
                    // If the prefix alone is too wide, it is shortened in place and both the
                    // middle and the suffix are cleared.
                    if (this.Width < sizePretext.Width)
                    {
                        SizeF sizeDot = TextRenderer.MeasureText("...", this.Font);
                        int nWidth = (int)(this.Width - sizeDot.Width);
                        int i;
                        for (i = 1; i < strPre.Length; i++)
                            if (TextRenderer.MeasureText(strPre.Substring(0, i), this.Font).Width >= nWidth)
                                break;
                        strPre = strPre.Substring(0, i - 1) + "...";
                        bEnd = true;
                    }
                    else
                        bEnd = false;
                    if (!bEnd)
                    {
                        // The width left after the prefix decides whether the middle must be cut;
                        // a cut middle clears the suffix.
                        int nWidth = (int)(this.Width - sizePretext.Width);
                        if (nWidth < sizeMidtext.Width)
                        {
                            SizeF sizeDot = TextRenderer.MeasureText("...", this.Font);
                            int nWidth2 = (int)(nWidth - sizeDot.Width);
                            int i;
                            for (i = 1; i < strMidShow.Length; i++)
                                if (TextRenderer.MeasureText(strMidShow.Substring(0, i), this.Font).Width >= nWidth2)
                                    break;
                            strShow = strMidShow.Substring(0, i - 1) + "...";
                            bEnd = true;
                        }
                        else
                        {
                            strShow = strMidShow;
                            bEnd = false;
                        }
                    }
                    else
                        strShow = "";
                    if (!bEnd)
                    {
                        // Width left after the prefix and the full middle; the suffix is cut to
                        // fit it and stored back into strLast. Example: width 100, prefix 40 and
                        // middle 30 leave 30, so a suffix 20 px wide stays whole.
                        int nWidth = (int)(this.Width - sizePretext.Width - sizeMidtext.Width);
                        if (nWidth < sizeLastText.Width)
                        {
                            SizeF sizeDot = TextRenderer.MeasureText("...", this.Font);
                            int nWidth2 = (int)(nWidth - sizeDot.Width);
                            int i;
                            for (i = 1; i < strLast.Length; i++)
                                if (TextRenderer.MeasureText(strLast.Substring(0, i), this.Font).Width >= nWidth2)
                                    break;
                            strLast = strLast.Substring(0, i - 1) + "...";
                            bEnd = true;
                        }
                        else
                            bEnd = false;
                    }
                    else
                        strLast = "";
                }
                g.Dispose();
            }
            else
                strShow = "";
            // Repaints in every case, including after the text was cleared.
            this.Invalidate();
        }
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            bool bEnd = false;
            // The suffix as set; a zero price shows 免费 in its place for this paint only.
            string strLastKept = strLast;
            // Created for each paint and disposed at the end of it.
            SolidBrush brushFore = new SolidBrush(this.ForeColor);
            SolidBrush brushHighlight = new SolidBrush(colorHighlight);
            // Size of strShow in this.Font. Every style centres vertically with its height, and
            // Normal and Price also use its width for Middle and Right alignment.
            SizeF size = TextRenderer.MeasureText(strShow, this.Font);
            switch (mode)
            {
                case Mode.Left:         //最左边
                    if (style == Style.Normal || style == Style.Price)
                        pevent.Graphics.DrawString(strShow, this.Font, brushFore, fOffsetX, (this.Height - size.Height) / 2);
                    else if (style == Style.PriceHighlight)
                    {
                        // A suffix of 分 keeps a zero price drawn as 0分 in Left and Middle modes.
                        if (strShow == "0" && strLast != "分")
                        {
                            strShow = "";
                            strLast = "免费";
                            bEnd = true;
                        }
                        SizeF sizePre = TextRenderer.MeasureText(strPre, this.Font);
                        SizeF sizeMid;
                        if(ftHightLight != null)
                            sizeMid = TextRenderer.MeasureText(strShow, ftHightLight);
                        else
                            sizeMid = TextRenderer.MeasureText(strShow, this.Font);
                        SizeF sizeLast = TextRenderer.MeasureText(strLast, this.Font);
                        // The prefix starts at x 0, not at fOffsetX; the middle follows at the
                        // prefix width, and the suffix comes after both.
                        pevent.Graphics.DrawString(strPre, this.Font, brushFore, 0, (this.Height - size.Height) / 2);
                        // A highlight font lifts the middle by its extra height over the prefix;
                        // e.g. a middle 30 px tall beside a prefix 20 px tall moves up 10 px.
                        if(ftHightLight != null)
                            pevent.Graphics.DrawString(strShow, ftHightLight, brushHighlight, sizePre.Width, (this.Height - size.Height) / 2 - (sizeMid.Height - sizePre.Height));
                        else
                            pevent.Graphics.DrawString(strShow, this.Font, brushHighlight, sizePre.Width, (this.Height - size.Height) / 2);
                        pevent.Graphics.DrawString(strLast, this.Font, brushFore, sizePre.Width + sizeMid.Width, (this.Height - size.Height) / 2);
                        // Puts the fields back so later paints and RefreshAll see the price and
                        // the suffix again.
                        if (bEnd)
                        {
                            strShow = "0";
                            strLast = strLastKept;
                        }
                    }
                    break;
                case Mode.Middle:
                    if (style == Style.Normal || style == Style.Price)
                        pevent.Graphics.DrawString(strShow, this.Font, brushFore, (this.Width - size.Width) / 2, (this.Height - size.Height) / 2);
                    else if (style == Style.PriceHighlight)
                    {
                        if (strShow == "0" && strLast != "分")
                        {
                            strShow = "";
                            strLast = "免费";
                            bEnd = true;
                        }
                        SizeF sizePre = TextRenderer.MeasureText(strPre, this.Font);
                        SizeF sizeMid;
                        if (ftHightLight != null)
                            sizeMid = TextRenderer.MeasureText(strShow, ftHightLight);
                        else
                            sizeMid = TextRenderer.MeasureText(strShow, this.Font);
                        SizeF sizeLast = TextRenderer.MeasureText(strLast, this.Font);
                        // Centres the combined width: e.g. width 200 and parts of 40, 60 and 20
                        // give an xOffset of 40.
                        float xOffset = (this.Width - sizePre.Width - sizeMid.Width - sizeLast.Width) / 2;
                        if (ftHightLight != null)
                        {
                            // With a highlight font, the prefix and suffix sit 5 px above the
                            // bottom edge, measured by the height of strShow in this.Font. The
                            // middle sits on the bottom edge, and each later part is shifted 1 px
                            // right.
                            pevent.Graphics.DrawString(strPre, this.Font, brushFore, xOffset, this.Height - size.Height-5);
                            pevent.Graphics.DrawString(strShow, ftHightLight, brushHighlight, xOffset + sizePre.Width + 1, this.Height -sizeMid.Height);
                            pevent.Graphics.DrawString(strLast, this.Font, brushFore, xOffset + sizePre.Width + sizeMid.Width + 1, this.Height - size.Height-5);
                        }
                        else
                        {
                            pevent.Graphics.DrawString(strPre, this.Font, brushFore, xOffset, (this.Height - size.Height) / 2);
                            pevent.Graphics.DrawString(strShow, this.Font, brushHighlight, xOffset + sizePre.Width + 1, (this.Height - size.Height) / 2);
                            pevent.Graphics.DrawString(strLast, this.Font, brushFore, xOffset + sizePre.Width + sizeMid.Width + 1, (this.Height - size.Height) / 2);
                        }
                        if (bEnd)
                        {
                            strShow = "0";
                            strLast = strLastKept;
                        }
                    }
                    break;
                case Mode.Right:
                    if (style == Style.Normal || style == Style.Price)
                        pevent.Graphics.DrawString(strShow, this.Font, brushFore, this.Width - size.Width, (this.Height - size.Height) / 2);
                    else if (style == Style.PriceHighlight)
                    {
                        // Right mode turns "0" into 免费 even when the suffix is 分, and then
                        // restores the suffix.
                        if (strShow == "0")
                        {
                            strShow = "";
                            strLast = "免费";
                            bEnd = true;
                        }
                        SizeF sizePre = TextRenderer.MeasureText(strPre, this.Font);
                        // Right mode measures and draws the middle in this.Font, so ftHightLight
                        // has no effect here.
                        SizeF sizeMid = TextRenderer.MeasureText(strShow, this.Font);
                        SizeF sizeLast = TextRenderer.MeasureText(strLast, this.Font);
                        // Right-aligns the three parts: e.g. width 200 and parts of 40, 60 and 20
                        // start at x 80.
                        float xOffset = this.Width - sizePre.Width - sizeMid.Width - sizeLast.Width;
                        pevent.Graphics.DrawString(strPre, this.Font, brushFore, xOffset, (this.Height - size.Height) / 2);
                        pevent.Graphics.DrawString(strShow, this.Font, brushHighlight, xOffset + sizePre.Width, (this.Height - size.Height) / 2);
                        pevent.Graphics.DrawString(strLast, this.Font, brushFore, xOffset + sizePre.Width + sizeMid.Width, (this.Height - size.Height) / 2);
                        if (bEnd)
                        {
                            strShow = "0";
                            strLast = strLastKept;
                        }
                    }
                    break;
            }
            brushFore.Dispose();
            brushHighlight.Dispose();
        }
        #endregion
    }
}
