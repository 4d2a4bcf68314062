/*
 * Fetches the photo list of a web album through the GData Photos API, numbers it, and downloads
 * the images to disk, all off the UI thread. getImagelistWorker pages through the album feed,
 * filters entries by the date options in uiElements, and gives each photo a sequence number among
 * photos published in the same second; populateFinalList then copies the rows in reverse order
 * into listViewImagesTF. getDownloadWorker reads listViewImagesTF and infoStr, so it needs a
 * successful getImagelistWorker run first. Each result reaches the form by being put on one of the
 * ConcurrentQueue fields, followed by app.Invoke of a MainForm update method. getPreview fetches
 * one small thumbnail the same way.
 */
#region Using directives

using System;
using System.Collections.Concurrent;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Google.GData.Client;
using Google.GData.Client.ResumableUpload;
using Google.GData.Photos;
using Google.GData.Extensions.MediaRss;
using System.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions;

#endregion

namespace AlbumDownloader
{
    /// <summary>
    /// Keeps its working rows in ListView controls that are not placed on any form here:
    /// listViewImagesT gets one row per photo that passes the date filter, in feed order.
    /// </summary>
    class WorkerThread
    {
        //globals
        ListView listViewImagesT = new ListView();
        /// <summary>
        /// Five columns for the five strings in each row: position, rebuilt date string, image URL,
        /// same-second sequence number and summary text.
        /// </summary>
        ColumnHeader columnHeader1 = new ColumnHeader();
        ColumnHeader columnHeader2 = new ColumnHeader();
        ColumnHeader columnHeader3 = new ColumnHeader();
        ColumnHeader columnHeader4 = new ColumnHeader();
        ColumnHeader columnHeader5 = new ColumnHeader();

        /// <summary>
        /// Holds the final rows, in reverse feed order with renumbered positions; getDownloadWorker
        /// walks this list.
        /// </summary>
        ListView listViewImagesTF = new ListView();
        ColumnHeader columnHeader6 = new ColumnHeader();
        ColumnHeader columnHeader7 = new ColumnHeader();
        ColumnHeader columnHeader8 = new ColumnHeader();
        ColumnHeader columnHeader9 = new ColumnHeader();
        ColumnHeader columnHeader10 = new ColumnHeader();

        /// <summary>
        /// Rows for the form: five strings per photo from populateFinalList, or three (position,
        /// date, file name or error text) from getDownloadWorker.
        /// </summary>
        public ConcurrentQueue<string[]> _listViewQueue = new ConcurrentQueue<string[]>();
        /// <summary>
        /// Album details for the form: author name, numeric user id and album id.
        /// </summary>
        public ConcurrentQueue<string[]> _albumInfoQueue  = new ConcurrentQueue<string[]>();
        /// <summary>
        /// Status codes for the form: 1 when an attempt starts, -1 after a failed attempt that will
        /// be retried, -2 after the last attempt fails.
        /// </summary>
        public ConcurrentQueue<int> _infoLBQueue = new ConcurrentQueue<int>();
        public ConcurrentQueue<Image> _previewPBQueue = new ConcurrentQueue<Image>();

        /// <summary>
        /// Options read by the workers; being a struct, it is replaced or changed as a whole value,
        /// not shared by reference.
        /// </summary>
        public UIElements uiElements = new UIElements();
        public struct UIElements {
            public bool dateFromChecked;
            public bool dateTillChecked;
            public bool numChecked;
            public bool prefixChecked;
            public bool summaryChecked;
            public DateTime dateFrom;
            public DateTime dateTill;
            public int num;
            public string prefix;
        }

        /// <summary>
        /// Filled by getImagelistWorker as author, user id and album id; getDownloadWorker builds
        /// its output folder from entries 1 and 2. The array itself, not a copy, is put on
        /// _albumInfoQueue.
        /// </summary>
        private string[] infoStr = new string[3];

        /// <summary>
        /// Attaches the columns and sets every option flag to false, the same as the struct's
        /// default values.
        /// </summary>
        public WorkerThread() {
            this.listViewImagesT.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3,
                this.columnHeader4,
                this.columnHeader5});

            this.listViewImagesTF.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader6,
                this.columnHeader7,
                this.columnHeader8,
                this.columnHeader9,
                this.columnHeader10});

            uiElements.dateFromChecked = false;
            uiElements.dateTillChecked = false;
            uiElements.numChecked = false;
            uiElements.prefixChecked = false;
            uiElements.summaryChecked = false;

            return;
        }

        /// <summary>
        /// The argument must be the MainForm; any exception, including a failed cast, ends the
        /// method without touching the preview.
        /// </summary>
        public void getPreview(Object data)
        {
            try
            {
                MainForm app = (MainForm)data;
                String url = app.previewUrlHolder;
                // Swaps the "/d/" path segment for "/s144/": "a/b/d/c.jpg" becomes
                // "a/b/s144/c.jpg". The greedy first group runs up to the last "/d/". With no
                // match both groups are empty, the URL becomes "/s144/", and the request creation
                // throws.
                Match m = Regex.Match(url, "(\\S*)/d/(\\S*)");
                url = m.Groups[1].Value + "/s144/" + m.Groups[2].Value;
                var webRequest = (HttpWebRequest)WebRequest.Create(url);
                using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    var responseStream = webResponse.GetResponseStream();
                    System.Drawing.Image img = System.Drawing.Image.FromStream(responseStream);
                    _previewPBQueue.Enqueue(img);
                }
                // Invoke runs UpdatePreviewPB on the UI thread and waits for it, after the image
                // is already queued.
                app.Invoke(new MethodInvoker(app.UpdatePreviewPB));
            }
            catch (System.Exception e) {
            }
        }
        /// <summary>
        /// One entry per distinct date string: its own position in dateCounts and how many photos
        /// so far share that date.
        /// </summary>
        private struct Sorter {
            public int index;
            public String dateTime;
            public int idCount;
        }

        /// <summary>
        /// Walks listViewImagesT from last row to first, so the last row gets position 1: with 3
        /// rows, i=2 gives 1 and i=0 gives 3.
        /// </summary>
        public void populateFinalList(MainForm app)
        {
            int upper = listViewImagesT.Items.Count;
            int i = upper - 1;
            string[] listViewString = new string[5];
            for (; i >= 0; i--)
            {
                ListViewItem item = listViewImagesT.Items[i];
                int count = upper - i;
                item.SubItems[0].Text = count.ToString();

                listViewString[0] = item.SubItems[0].Text;
                listViewString[1] = item.SubItems[1].Text;
                listViewString[2] = item.SubItems[2].Text;
                listViewString[3] = item.SubItems[3].Text;
                listViewString[4] = item.SubItems[4].Text;

                ListViewItem lvi = new ListViewItem(listViewString);
                listViewImagesTF.Items.Add(lvi);

                // The same array is queued every time, but Invoke waits until UpdateImageListView
                // returns before the next row overwrites it.
                _listViewQueue.Enqueue(listViewString);
                app.Invoke(new MethodInvoker(app.UpdateImageListView));
            }
            // Runs once, after every row has been passed on.
            app.Invoke(new MethodInvoker(app.afterworkDownIL));
        }

        /// <summary>
        /// Tries up to three times; on success j is set to 3 so the loop ends.
        /// </summary>
        public void getImagelistWorker(Object data)
        {
            MainForm app = (MainForm)data;

            for (int j = 0; j < 3; j++)
            {
                try
                {
                    // Each attempt starts from empty lists, so a retry adds no photo twice.
                    List<Sorter> dateCounts = new List<Sorter>();
                    listViewImagesT.Clear();
                    listViewImagesTF.Clear();
                    app.Invoke(new MethodInvoker(app.ClearImageListView));
                    _infoLBQueue.Enqueue(1);
                    app.Invoke(new MethodInvoker(app.renInfoLB));
                    PicasaService service = new PicasaService("AlbumDownloader"); //1
                    // Takes the numeric user id and the album id from the album URL text:
                    // ".../photos/123/albums/456" gives "123" and "456".
                    Match m = Regex.Match(app.albumUrlTB.Text, "/photos/(\\d*)/albums/(\\S*)");
                    // Set the base URI to the feed you want to download  //2
                    PhotoQuery photoQuery = new PhotoQuery("http://picasaweb.google.com/data/feed/api/user/" + m.Groups[1].Value + "/albumid/" + m.Groups[2].Value + "?v=2&kind=photo&imgmax=d");
                    // This first query asks for one entry only; it is used just to read the album
                    // author.
                    photoQuery.NumberToRetrieve = 1;
                    photoQuery.StartIndex = 0;
                    // Query the server for photos
                    PicasaFeed feed;
                    feed = service.Query(photoQuery);//3

                    // A feed with no authors throws here, which counts as a failed attempt.
                    infoStr[0] = feed.Authors[0].Name.ToString();
                    infoStr[1] = m.Groups[1].Value;
                    infoStr[2] = m.Groups[2].Value;
                    _albumInfoQueue.Enqueue(infoStr);
                    app.Invoke(new MethodInvoker(app.UpdateAlbumInfo));
                    System.Threading.Thread.Sleep(250);

                    // startIndex only tells the first pass apart. The loop goes on while every
                    // page so far was full, so the total is a multiple of 80, and the last page
                    // was not empty. For 200 photos pages of 80, 80 and 40 come back and the loop
                    // stops at 200; for 160 a third, empty page stops it.
                    int startIndex = 0;
                    int totalEntries = 0;
                    int maximumRC = 80;
                    while (startIndex == 0 || (totalEntries % maximumRC <= 0 && feed.Entries.Count > 0))
                    {
                        photoQuery.NumberToRetrieve = maximumRC;
                        // Feed start indexes count from 1, so the next page starts one past the
                        // entries already read.
                        photoQuery.StartIndex = totalEntries + 1;
                        if (uiElements.numChecked)
                        {
                            // With the count option on, each page asks for num entries. A num
                            // that is not a multiple of 80 makes the loop end after the first page.
                            photoQuery.NumberToRetrieve = uiElements.num;
                        }
                        // Each ListViewItem takes its texts when it is built, so later entries
                        // that overwrite this array leave earlier rows as they were.
                        string[] images = new string[5];
                        feed = service.Query(photoQuery);//3
                        totalEntries += feed.Entries.Count;
                        startIndex += maximumRC;

                        foreach (PicasaEntry entry in feed.Entries)
                        {
                            DateTime published = entry.Published;
                            // The published date is written as dd.MM.yyyy HH:mm:ss whatever the
                            // culture, and the date string is rebuilt with groups 3, 2 and 1 in that
                            // order. For "07.01.2011 13:05:09" this gives "2011.01.07 13:05:09".
                            // Both the duplicate counter and the file names in getDownloadWorker
                            // depend on this exact format.
                            Match m1 = Regex.Match(published.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), "(\\d*).(\\d*).(\\d*) (\\d*):(\\d*):(\\d*)");
                            String date = m1.Groups[3].Value + "."
                                        + m1.Groups[2].Value + "."
                                        + m1.Groups[1].Value + " "
                                        + m1.Groups[4].Value + ":"
                                        + m1.Groups[5].Value + ":"
                                        + m1.Groups[6].Value;
                            // Placeholder; populateFinalList writes the real position.
                            images[0] = "1";
                            images[1] = date;
                            images[2] = entry.Content.Src.ToString();
                            bool found = false;
                            int sequence = 0;
                            int idx = 0;
                            // Line breaks become CRLF, the form written to the summary text files.
                            images[4] = entry.Summary.Text.Replace("\n", "\r\n");

                            // The lower bound is exclusive: a photo published exactly at dateFrom
                            // is dropped.
                            bool date_condition_from = true;
                            if (uiElements.dateFromChecked)
                            {
                                if (published.CompareTo(uiElements.dateFrom) <= 0)
                                {
                                    date_condition_from = false;
                                }
                            }

                            // The upper bound is inclusive: only photos published after dateTill
                            // are dropped.
                            bool date_condition_till = true;
                            if (uiElements.dateTillChecked)
                            {
                                if (published.CompareTo(uiElements.dateTill) == 1)
                                {
                                    date_condition_till = false;
                                }
                            }

                            if (date_condition_from && date_condition_till)
                            {
                                // Date strings are unique in dateCounts, so at most one entry
                                // matches.
                                foreach (Sorter sorter in dateCounts)
                                {
                                    if (sorter.dateTime.Equals(date, StringComparison.Ordinal))
                                    {
                                        Sorter incremented = sorter;
                                        incremented.idCount += 1;
                                        idx = sorter.index;
                                        found = true;
                                        sequence = incremented.idCount;
                                    }
                                }
                                if (found)
                                {
                                    // The second photo in the same second gets "2", the third "3",
                                    // and so on.
                                    images[3] = sequence.ToString();
                                    Sorter updated;
                                    updated = new Sorter();
                                    updated.index = idx;
                                    updated.dateTime = date;
                                    updated.idCount = sequence;
                                    // Sorter is a struct, so the copy that was incremented inside
                                    // the foreach has to be written back into the list by index.
                                    // Each stored index equals the entry's position in dateCounts,
                                    // because entries are only ever appended.
                                    dateCounts[updated.index] = updated;
                                }
                                else
                                {
                                    images[3] = "1";
                                    Sorter newImageData;
                                    newImageData = new Sorter();
                                    newImageData.index = dateCounts.Count;
                                    newImageData.dateTime = date;
                                    newImageData.idCount = 1;
                                    dateCounts.Add(newImageData);
                                }
                                ListViewItem lvi = new ListViewItem(images);
                                listViewImagesT.Items.Add(lvi);
                            }
                        }
                    }
                    // Runs once, after all pages have been read.
                    populateFinalList(app);

                    j = 3; //worked
                }
                catch (System.Exception e)
                {
                    // The first two failures show the exception, report status -1 and wait five
                    // seconds before retrying; the third reports -2 and ends the worker thread.
                    if (j < 2)
                    {
                        MessageBox.Show(e.ToString());
                        MessageBox.Show(e.Message.ToString());
                        MessageBox.Show(e.Source.ToString());
                        _infoLBQueue.Enqueue(-1);
                        app.Invoke(new MethodInvoker(app.renInfoLB));
                        System.Threading.Thread.Sleep(5000);
                    }
                    else
                    {
                        _infoLBQueue.Enqueue(-2);
                        app.Invoke(new MethodInvoker(app.renInfoLB));
                        System.Threading.Thread.CurrentThread.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Saves into C:\output\&lt;user id&gt;\&lt;album id&gt;\, taken from infoStr, so
        /// getImagelistWorker must have filled it.
        /// </summary>
        public void getDownloadWorker(Object data)
        {
            MainForm app = (MainForm)data;
            string output = "C:\\output\\";
            output += infoStr[1] + "\\" + infoStr[2] + "\\";
            // CreateDirectory does nothing when the folder already exists.
            System.IO.Directory.CreateDirectory(output);
            DirectoryInfo dir = new DirectoryInfo(output);
            // A photo that fails to download or save is listed with the error in place of its
            // file name, and the download goes on with the next one. Saved files are kept.
            foreach (ListViewItem tmpListViewItem in listViewImagesTF.Items)
            {
                string[] listViewString = new string[3];
                try
                {
                    // Turns the date string back into a file name: "2011.01.07 13:05:09" gives
                    // "20110107_130509", with the prefix in front when that option is on, and "_2"
                    // added for the second photo in that second.
                    Match m = Regex.Match(tmpListViewItem.SubItems[1].Text, "(\\d*).(\\d*).(\\d*) (\\d*):(\\d*):(\\d*)");
                    String tmpName = "";                   
                    if (uiElements.prefixChecked)
                    {
                        tmpName += uiElements.prefix;
                    }
                    tmpName += m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value
                            + "_" + m.Groups[4].Value + m.Groups[5].Value + m.Groups[6].Value;
                    if (Convert.ToInt32(tmpListViewItem.SubItems[3].Text) > 1)
                    {
                        tmpName += "_" + tmpListViewItem.SubItems[3].Text;
                    }
                    String tmpFile = output + tmpName;
                    String tmpFileName = tmpName;
                    // A file with this base name and any extension counts as already downloaded;
                    // it is not fetched again and gets no row.
                    FileInfo[] rgFiles = dir.GetFiles(tmpName + ".*");
                    if (rgFiles.Length == 0)
                    {//unique    
                        var webRequest = (HttpWebRequest)WebRequest.Create(tmpListViewItem.SubItems[2].Text);
                        using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                        {
                            // The extension is taken from the response content type, so
                            // "image/jpeg" gives ".jpeg".
                            Match n = Regex.Match(webResponse.ContentType, "image/(\\S*)");
                            tmpName = tmpName + "." + n.Groups[1].Value;
                            var responseStream = webResponse.GetResponseStream();
                            System.Drawing.Image img = System.Drawing.Image.FromStream(responseStream);
                            img.Save(tmpFile + "." + n.Groups[1].Value);
                        }

                        listViewString[0] = tmpListViewItem.SubItems[0].Text;
                        listViewString[1] = tmpListViewItem.SubItems[1].Text;
                        listViewString[2] = tmpName;
                        _listViewQueue.Enqueue(listViewString);
                        app.Invoke(new MethodInvoker(app.UpdateDownloadListView));
                    }
                    // The summary file is written when the option is on, the photo has a summary
                    // and Posts\<name>.txt does not exist yet, whether or not the image was
                    // downloaded in this run.
                    if (uiElements.summaryChecked == true && !File.Exists((output + "Posts\\" + tmpFileName + ".txt")) && !string.IsNullOrEmpty(tmpListViewItem.SubItems[4].Text))
                    {

                        System.IO.Directory.CreateDirectory(output + "Posts\\");
                        // The text is encoded to UTF-8 bytes, read back through a StreamReader,
                        // and written with a StreamWriter, whose default encoding is also UTF-8.
                        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                        byte[] byteArray = encoding.GetBytes(tmpListViewItem.SubItems[4].Text);
                        MemoryStream stream = new MemoryStream(byteArray);
                        StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                        FileStream fileStream = new FileStream((output + "Posts\\" + tmpFileName + ".txt"), FileMode.Create);
                        StreamWriter writer = new StreamWriter(fileStream);
                        writer.Write(reader.ReadToEnd());
                        stream.Close();
                        reader.Close();
                        writer.Close();
                        fileStream.Close();
                    }
                }
                catch (System.Exception e)
                {
                    // The row shows the exception message where the file name would be.
                    listViewString[0] = tmpListViewItem.SubItems[0].Text;
                    listViewString[1] = tmpListViewItem.SubItems[1].Text;
                    listViewString[2] = e.Message;
                    _listViewQueue.Enqueue(listViewString);
                    app.Invoke(new MethodInvoker(app.UpdateDownloadListView));
                }
            }
        }
    }
}
