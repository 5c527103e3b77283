/*
 * Holds small static helpers for the window: loading an image from disk into memory, and drawing
 * or filling a rectangle with rounded corners through a shared path builder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Bramenia
{
    class Common
    {
        /// <summary>
        /// Returns null on any failure, such as a missing file or a file that is not an image, so
        /// callers must check the result before drawing.
        /// </summary>
        static public System.Drawing.Image GetImageFromFile(String strFilePath)
        {
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(strFilePath);
                Int64 nLength = fi.Length;
                // The file's bytes are copied into a MemoryStream, so the file is closed before
                // the image is returned and stays free for other uses.
                FileStream fs = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
                Byte[] fileByte = new Byte[nLength];
                fs.Read(fileByte, 0, (Int32)nLength);
                MemoryStream ms = new MemoryStream();
                ms.Write(fileByte, 0, fileByte.Length);
                // ms stays open: the image reads from it for as long as it lives.
                Image img = System.Drawing.Image.FromStream(ms);
                fs.Close();
                return img;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #region draw rounded rectangle
        /// <summary>
        /// Both wrappers build a fresh path for each call and dispose it straight after drawing.
        /// </summary>
        public static void DrawRoundRectangle(Graphics g, Pen pen, Rectangle rect, int cornerRadius)
        {
            using (System.Drawing.Drawing2D.GraphicsPath pPath = CreateRoundedRectanglePath(rect, cornerRadius))
                g.DrawPath(pen, pPath);
        }
        public static void FillRoundRectangle(Graphics g, Brush brush, Rectangle rect, int cornerRadius)
        {
            using (System.Drawing.Drawing2D.GraphicsPath pPath = CreateRoundedRectanglePath(rect, cornerRadius))
                g.FillPath(brush, pPath);
        }
        /// <summary>
        /// Builds a closed figure clockwise from the top-left corner, with a 90-degree arc of
        /// diameter 2×cornerRadius at each corner. For example, rect (0,0,100,50) with radius 10
        /// puts the corner arcs in boxes at (0,0), (80,0), (80,30) and (0,30), each 20×20. A
        /// straight line joins one arc to the next.
        /// </summary>
        internal static System.Drawing.Drawing2D.GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int cornerRadius)
        {
            System.Drawing.Drawing2D.GraphicsPath pPath = new System.Drawing.Drawing2D.GraphicsPath();
            pPath.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
            pPath.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
            pPath.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
            pPath.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
            pPath.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
            pPath.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
            pPath.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
            pPath.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
            // Closes the figure so the last line reaches back to the first arc, which FillPath
            // needs for a solid shape.
            pPath.CloseFigure();
            return pPath;
        }
        #endregion

    }
}
