/*
 * Prints a text stream line by line. The constructor ties a PrintDocument to the chosen printer
 * settings, and print runs it; each PrintPage event draws lines from the shared reader until the
 * page or the stream runs out. The reader is closed whether printing finishes or fails.
 */
#region Using Directives

using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;

#endregion

namespace ZalvaVio_2
{
    class PrinterDocument
    {

        StreamReader file;
        PrintDocument doc;
        Font font = new Font("Arial", 10);

        public PrinterDocument(StreamReader toPrint, PrinterSettings settings)
        {
            file = toPrint;
            doc = new PrintDocument();
            doc.PrinterSettings = settings;
            doc.PrintPage += new PrintPageEventHandler(printHandler);
        }

        public void print()
        {
            try
            {
                doc.Print();
            }
            finally
            {
                file.Close();
            }
        }

        private void printHandler(Object sender, PrintPageEventArgs e)
        {
            float yPos = 0;
            int count = 0;
            float leftMargin = e.MarginBounds.Left;
            float topMargin = e.MarginBounds.Top;

            String line = null;
            // Lines per page is the margin height divided by the font's line height, so 960 / 16
            // gives 60 lines.
            float linesPerPage = e.MarginBounds.Height / font.GetHeight(e.Graphics);

            while (count < linesPerPage)
            {
                line = file.ReadLine();
                if (line == null)
                {
                    break;
                }
                yPos = topMargin + (count * font.GetHeight(e.Graphics));
                e.Graphics.DrawString(line, font, Brushes.Black, leftMargin, yPos, new StringFormat());

                count++;
            }

            // A non-null last line means the page filled before the stream ended, so another page
            // is requested and continues from the reader's current position.
            if (line != null)
            {
                e.HasMorePages = true;
            }

        }
    }
}
