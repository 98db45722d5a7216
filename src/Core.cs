/*
 * Keeps a list of text filters for the main form and extracts web links from a text file into a
 * .txt or .html file. Filter edits go through addFilter, removeFilter and resetAllFilters. Each
 * one changes filterList, renumbers and redraws it with displayFilter, and reports back through
 * form1Instance. saveFile reads the file on its own thread and uses the same filterList to keep or
 * drop each link. All calls back to the form go through Invoke, and a second thread animates a
 * "Working" label until the save stops it. setFormInstance must run before any other call that
 * reports to the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Threading;

namespace LinkExtractor
{
    public class Core
    {
        /// <summary>
        /// Created eagerly and returned by getInstance, so every caller, including Form2, shares
        /// one filter list. The private constructor prevents a second instance.
        /// </summary>
        private static Core coreInstance = new Core();
        private Core()
        {
        }

        public static Core getInstance()
        {
            return coreInstance;
        }

        /// <summary>
        /// Stays null until setFormInstance is called, and every message and redraw in this class
        /// dereferences it.
        /// </summary>
        private Form1 form1Instance;
        private List<Filter> filterList = new List<Filter>();
        /// <summary>
        /// Becomes the Action of each filter created in processFilter and is changed only through
        /// the write-only FilterAction property. It is not what saveFile reads: there, a parameter
        /// with the same name hides it.
        /// </summary>
        private String filterAction = "INCLUDE";

        public int FilterCount {
            get {
                return filterList.Count;
            }
         }

        /// <summary>
        /// Empty text is rejected. Text longer than 20 characters is cut to its first 20; text of
        /// 20 or fewer is kept as typed.
        /// </summary>
        public void addFilter(String filterText)
        {
            // Only the exact empty string is rejected, so a keyword of spaces is accepted.
            if (!filterText.Equals("")) {
                if (filterText.Length > 20) {
                    filterText = filterText.Substring(0, 20);
                }

                // The result codes are 0 for added, 1 for an exact duplicate, 2 for a text already
                // contained in an existing filter, and 3 for an existing filter widened in place.
                int result = processFilter(filterText);

                if (result == 0)
                {
                    displayFilter();
                    form1Instance.displayNotificationMessage("New filter has been added.");
                    // The buttons are enabled only when a filter was added. An update (3) leaves
                    // the count unchanged, so the button state is already right.
                    form1Instance.enableRemoveAndResetButtons();
                }
                else if (result == 1)
                {
                    form1Instance.displayErrorMessage("This filter has already been created.");
                }
                else if (result == 2)
                {
                    form1Instance.displayErrorMessage("An equivalent filter has already been created.");
                }
                else if(result == 3)
                {
                    displayFilter();
                    form1Instance.displayNotificationMessage("Filter has been updated.");
                }
            }
            else {
                form1Instance.displayErrorMessage("Invalid filter!");
            }
        }

        /// <summary>
        /// Renumbers each filter to its 1-based position and sends one text block, a row per
        /// filter, to the form. Removals therefore close gaps: after the second of three filters is
        /// removed, the old "03" shows as "02".
        /// </summary>
        private void displayFilter()
        {
            String filterText = "";
            int tempID = 0;
            foreach (Filter currentFilter in filterList)
            {
                tempID++;
                if (!("0" + tempID.ToString()).Equals(currentFilter.ID) || !tempID.ToString().Equals(currentFilter.ID))
                {
                    // IDs below 10 are zero-padded, so positions 3 and 11 become "03" and "11".
                    // This matches the padding the Filter constructor applies.
                    if (tempID < 10)
                    {
                        currentFilter.ID = "0" + tempID.ToString();
                    }
                    else
                    {
                        currentFilter.ID = tempID.ToString();
                    }
                }

                // Each row holds the ID, 12 spaces, the action, 14 spaces, then the keyword.
                filterText += currentFilter.ID + "".PadLeft(12) + currentFilter.Action + "".PadLeft(14) + currentFilter.FilterText + Environment.NewLine;
            }

            form1Instance.displayFilter(filterText);
        }

        /// <summary>
        /// The three scans run in this order because an exact match would also pass both Contains
        /// checks. Equality is caught first, then a new text that lies inside an existing one, then
        /// a new text that contains an existing one.
        /// </summary>
        private int processFilter(String filterText)
        {
            foreach (Filter currentFilter in filterList)
            {
                if (currentFilter.FilterText.Equals(filterText))
                {
                    return 1;
                }
            }

            foreach (Filter currentFilter in filterList)
            {
                if (currentFilter.FilterText.Contains(filterText))
                {
                    return 2;
                }
            }

            // The first existing filter found inside the new text takes the new text. If "news"
            // exists and "news.site" is added, the entry becomes "news.site" and no filter is
            // appended.
            foreach (Filter currentFilter in filterList)
            {
                if (filterText.Contains(currentFilter.FilterText))
                {
                    currentFilter.FilterText = filterText;
                    return 3;
                }
            }

            // The ID passed is the count before the add, so the first filter is built as "0" and
            // padded to "00". displayFilter then renumbers it to "01".
            filterList.Add(new Filter(FilterCount.ToString(), filterAction, filterText));

            return 0;
        }

        public void resetAllFilters() 
        {
            // The notice appears only if there was something to clear. The empty list is still
            // redrawn, which sends an empty text to the form.
            if (FilterCount != 0)
            {
                form1Instance.displayNotificationMessage("All filters have been removed.");
            }
            filterList.Clear();
            displayFilter();
        }

        public void removeFilter(String ID)
        {
            foreach (Filter currentFilter in filterList)
            {
                // Both "3" and "03" match the filter shown as 03.
                if (currentFilter.ID.Equals(ID) || currentFilter.ID.Equals("0" + ID))
                {
                    form1Instance.displayNotificationMessage("Filter named '" + currentFilter.FilterText + "' has been removed.");
                    // The loop must end right after Remove, because a List changed during foreach
                    // throws on the next step. The return below guarantees that.
                    filterList.Remove(currentFilter);
                    displayFilter();
                    if (filterList.Count == 0)
                    {
                        form1Instance.disableRemoveAndResetButtons();
                    }
                    return;
                }
            }

            form1Instance.displayErrorMessage("No such a filter has been found.");
        }


        /// <summary>
        /// Compares the part after the last dot, in lower case, with "txt". "a.TXT" passes, and a
        /// path with no dot is compared whole.
        /// </summary>
        public bool supportedFileFormat(String sourceFilePath)
        {
            String[] pathArr = sourceFilePath.Split('.');
            String fileFormat = pathArr[pathArr.Length - 1];
            
            if (fileFormat.ToLower().Equals("txt"))
            {
                return true;
            }

            return false;
        }

        public String FilterAction
        {
            set
            {
                filterAction = value;
            }
        }

        /// <summary>
        /// Cycles the label every 300 ms, a full cycle every 1.2 s. It runs until the save that
        /// started it interrupts the returned thread, or an Invoke call throws.
        /// </summary>
        private Thread dotUpdater()
        {
            // Thread.Sleep throws ThreadInterruptedException once the thread is interrupted, and
            // the catch turns that into a normal exit.
            Thread dU = new Thread(delegate()
            {
                try
                {
                    while (true)
                    {
                        Thread.Sleep(300);
                        form1Instance.Invoke((Action)delegate()
                        {
                            form1Instance.workingPanelText("Working");
                        });

                        Thread.Sleep(300);
                        form1Instance.Invoke((Action)delegate()
                        {
                            form1Instance.workingPanelText("Working.");
                        });

                        Thread.Sleep(300);
                        form1Instance.Invoke((Action)delegate()
                        {
                            form1Instance.workingPanelText("Working..");
                        });

                        Thread.Sleep(300);
                        form1Instance.Invoke((Action)delegate()
                        {
                            form1Instance.workingPanelText("Working...");
                        });
                    }
                }
                catch (Exception)
                {
                    return;
                }
            });
            dU.Start();
            return dU;
        }

        /// <summary>
        /// Returns at once; the work happens on a new thread. Only ".txt" and ".html" produce
        /// output. Any other format leaves outputString empty, which is reported as no matching
        /// links.
        /// </summary>
        public void saveFile(String sourceFilePath, String destinationFileName, String destinationFileFormat, String filterAction, Boolean skipDuplicate, Boolean linkNumeration)
        {
            Thread saveFileThread = new Thread(delegate()
            {
                if (File.Exists(sourceFilePath))
                {
                    // Invoke is synchronous, so the panel exists before the animation thread's
                    // first label update.
                    form1Instance.Invoke((Action)delegate()
                    {
                        form1Instance.showWorkingPanel();
                    });
                    Thread dotUpdaterThread = dotUpdater();
                    String outputString = "";
                    String foundLink = "";
                    int keptLinkCounter = 0;
                    HashSet<String> keptLinks = new HashSet<String>();

                    try
                    {
                        using (StreamReader sR = File.OpenText(sourceFilePath))
                        {
                            String line;
                            while ((line = sR.ReadLine()) != null)
                            {
                                // Tokens are split on single spaces only, so punctuation or
                                // tab-joined text next to a link stays part of it.
                                String[] linkArr = line.Split(' ');

                                for (int j = 0; j < linkArr.Length; j++)
                                {
                                    if (linkArr[j].ToLower().Contains("http://") || linkArr[j].ToLower().Contains("https://") || linkArr[j].ToLower().Contains("www."))
                                    {
                                        if (FilterCount != 0)
                                        {
                                            // Compared with lower-case "include" and "exclude".
                                            // When filters exist and the value is anything else,
                                            // foundLink stays empty and no link is kept. Filter
                                            // matching is case-sensitive on the original token.
                                            if (filterAction.Equals("include"))
                                            {
                                                // In include mode one matching filter is enough.
                                                foreach (Filter currentFilter in filterList)
                                                {
                                                    if (linkArr[j].Contains(currentFilter.FilterText))
                                                    {
                                                        foundLink = linkArr[j];
                                                        break;
                                                    }
                                                }
                                            }
                                            else if (filterAction.Equals("exclude"))
                                            {
                                                Boolean excludeCurrentLink = false;
                                                // In exclude mode any matching filter drops the
                                                // link.
                                                foreach (Filter currentFilter in filterList)
                                                {
                                                    if (linkArr[j].Contains(currentFilter.FilterText))
                                                    {
                                                        excludeCurrentLink = true;
                                                        break;
                                                    }
                                                }

                                                if (!excludeCurrentLink)
                                                {
                                                    foundLink = linkArr[j];
                                                }
                                            }
                                        }
                                        else {
                                            // With no filters, every detected link is kept.
                                            foundLink = linkArr[j];
                                        }

                                        if (!foundLink.Equals(""))
                                        {
                                            if (!foundLink.ToLower().Contains("http://") && !foundLink.ToLower().Contains("https://"))
                                            {
                                                foundLink = "http://" + foundLink;
                                            }
                                            else if (!foundLink.ToLower().Contains("www."))
                                            {
                                                foundLink = foundLink.Insert(foundLink.IndexOf("//") + 2, "www.");
                                            }

                                            // A link already kept in this normalised form is
                                            // skipped, and neither counted nor written again.
                                            if (skipDuplicate && !keptLinks.Add(foundLink))
                                            {
                                                foundLink = "";
                                                // foundLink is cleared before continue so the next
                                                // token starts from empty.
                                                continue;
                                            }

                                            // The counter rises only for links that are written,
                                            // so numbering has no gaps when duplicates are
                                            // skipped.
                                            keptLinkCounter++;
                                            if (destinationFileFormat.Equals(".txt"))
                                            {
                                                if (linkNumeration)
                                                {
                                                    outputString += keptLinkCounter.ToString() + ". " + foundLink + Environment.NewLine;
                                                }
                                                else {
                                                    outputString += foundLink + Environment.NewLine;
                                                }
                                            }
                                            else if (destinationFileFormat.Equals(".html"))
                                            {
                                                // The href is single-quoted, so encoding runs first
                                                // and apostrophes become &#39; afterwards. Replacing
                                                // first would turn the ampersand into &amp;.
                                                String encodedLink = htmlEncode(foundLink);
                                                if (linkNumeration)
                                                {
                                                    outputString += "<b>" + keptLinkCounter.ToString() + ".</b>&nbsp;&nbsp <a href='" + encodedLink + "' style='color:black; text-decoration: none'><b>" + encodedLink + "</b><br></p>";
                                                }
                                                else {
                                                    outputString += "<a href='" + encodedLink + "' style='color:black; text-decoration: none'><b>" + encodedLink + "</b><br></p>";
                                                }
                                            }

                                            // Cleared so the next token is not judged on this
                                            // link, since the include branch only assigns on a
                                            // match.
                                            foundLink = "";
                                        }
                                    }
                                }
                            }
                        }

                        // Nothing is written when no link was kept, so an existing destination
                        // file is left untouched.
                        if (!outputString.Equals(""))
                        {
                            // The name and the extension are joined directly: "out" and ".html"
                            // give "out.html".
                            String destinationFilePath = destinationFileName + destinationFileFormat;
                            if (!File.Exists(destinationFilePath))
                            {
                                using (StreamWriter sW = File.CreateText(destinationFilePath))
                                {
                                    sW.WriteLine(outputString);
                                    form1Instance.Invoke((Action)delegate()
                                    {
                                        form1Instance.displayNotificationMessage("File has been saved.");
                                    });
                                }
                            }
                            else {
                                // File.CreateText truncates an existing file, so this branch
                                // writes exactly as the one above. Only the message differs.
                                using (StreamWriter sW = File.CreateText(destinationFilePath))
                                {
                                    sW.WriteLine(outputString);
                                    form1Instance.Invoke((Action)delegate()
                                    {
                                        form1Instance.displayNotificationMessage("File has been rewritten.");
                                    });
                                }
                            }
                        }
                        else {
                            form1Instance.Invoke((Action)delegate()
                            {
                                form1Instance.displayErrorMessage("No matching links in your data file have been found.");
                            });
                        }
                    }
                    // A source that cannot be read, or a destination that cannot be written (a locked
                    // file, a folder without write access), is reported; the working panel still goes.
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                    {
                        form1Instance.Invoke((Action)delegate()
                        {
                            form1Instance.displayErrorMessage("File could not be saved.");
                        });
                    }

                    // Ends the label loop at its next Sleep. This runs after both the success path
                    // and the handled I/O errors.
                    dotUpdaterThread.Interrupt();

                    form1Instance.Invoke((Action)delegate()
                    {
                        form1Instance.removeWorkingPanel();
                    });
                    
                }
                else {
                    form1Instance.Invoke((Action)delegate()
                    {
                        form1Instance.displayErrorMessage("The source file seems to have disappeared.");
                    });
                }  
            });
            saveFileThread.Start();
        }

        public void setFormInstance(Form1 form1Instance)
        {
            this.form1Instance = form1Instance;
        }

        private static String htmlEncode(String text)
        {
            return WebUtility.HtmlEncode(text).Replace("'", "&#39;");
        }
    }
}
