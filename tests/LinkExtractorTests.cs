/*
 * Drives the real windows and the shared Core together. Each test builds and shows a fresh Form1,
 * clears Core's filters and makes a temporary folder. Helpers read private controls by field name,
 * fill and click the dialogs, and pump window messages until Core has reported a save.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Core is one shared instance that reports to the Form1 made last, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LinkExtractor.Tests
{
    /// <summary>
    /// Drives Form1, Form2, Form3 and Core as Program joins them; controls are read by reflection.
    /// </summary>
    public class LinkExtractorTests : IDisposable
    {
        /// <summary>
        /// The expected file contents and filter rows are built with the platform newline.
        /// </summary>
        private static readonly String NL = Environment.NewLine;
        /// <summary>
        /// Constructing the form registers it with Core, so reports from this test land on this
        /// form.
        /// </summary>
        private readonly Form1 form1 = new Form1();
        private readonly Core core = Core.getInstance();
        private readonly String folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LinkExtractorTests()
        {
            form1.Show();
            // Core keeps its filters between tests, so they are cleared once this form is
            // registered and shown.
            core.resetAllFilters();
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            form1.Close();
            // Deleting recursively also removes the "links.txt" directory that one test creates.
            Directory.Delete(folder, true);
        }

        private static T control<T>(Form form, String name)
        {
            // GetField returns null for a wrong name, and the call then throws, so a renamed
            // control fails the test at once.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private String message { get { return control<Label>(form1, "messageLabel").Text; } }
        private String filters { get { return control<TextBox>(form1, "filterTB").Text; } }

        private static String row(String id, String action, String keyword)
        {
            // Example: row("01", "INCLUDE", "example") gives "01", 12 spaces, "INCLUDE", 14
            // spaces, "example" and a newline.
            return id + "".PadLeft(12) + action + "".PadLeft(14) + keyword + NL;
        }

        private void useDialog(Form dialog, String textBox, String button, String text)
        {
            // Shown modelessly so the test keeps running; PerformClick then runs the dialog's
            // click handler synchronously.
            dialog.Show();
            control<TextBox>(dialog, textBox).Text = text;
            control<Button>(dialog, button).PerformClick();
        }

        private void addFilter(String text)
        {
            useDialog(new Form2(), "filterNameTB", "addFilterButton", text);
        }

        private void removeFilter(String id)
        {
            useDialog(new Form3(), "filterIdTB", "removeFilterButton", id);
        }

        private void assertRemoveAndResetEnabled(bool enabled)
        {
            Assert.Equal(enabled, control<Button>(form1, "removeFilterButton").Enabled);
            Assert.Equal(enabled, control<Button>(form1, "resetFiltersButton").Enabled);
        }

        private static void pumpUntil(DateTime end, Func<bool> done)
        {
            // Processes pending messages every 10 ms so Core's updates reach the form. A timeout
            // returns quietly and leaves the asserts to fail.
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Saves as the Save button does and waits until Core has reported and hidden the working
        /// panel. Returns the file written, or null. A null source leaves no source file.
        /// </summary>
        private String save(String source, String format, String action, bool skipDuplicate, bool linkNumeration)
        {
            String sourcePath = Path.Combine(folder, "source.txt");
            if (source != null)
            {
                File.WriteAllText(sourcePath, source);
            }
            String destination = Path.Combine(folder, "links");
            // Cleared so the wait can tell Core's new report from one left by an earlier action.
            control<Label>(form1, "messageLabel").Text = "";
            core.saveFile(sourcePath, destination, format, action, skipDuplicate, linkNumeration);
            pumpUntil(DateTime.Now.AddSeconds(20), () => message != "" && !control<Panel>(form1, "workingPanel").Visible);
            // Core appends the format itself, so the written file is destination plus format.
            return File.Exists(destination + format) ? File.ReadAllText(destination + format) : null;
        }

        [Fact]
        public void AddingAFilterListsItAndEnablesRemoveAndReset()
        {
            assertRemoveAndResetEnabled(false);
            addFilter("example");
            Assert.Equal("New filter has been added.", message);
            Assert.Equal(row("01", "INCLUDE", "example"), filters);
            assertRemoveAndResetEnabled(true);
        }

        [Fact]
        public void AddingAnswersRepeatedContainedWidenedEmptyAndLongKeywords()
        {
            addFilter("example");
            addFilter("example");
            // Repeating a keyword, or adding one contained in an existing keyword ("exam" inside
            // "example"), is refused.
            Assert.Equal("This filter has already been created.", message);
            addFilter("exam");
            Assert.Equal("An equivalent filter has already been created.", message);
            // "example.org" contains "example", so row 01 is widened rather than a new row being
            // added.
            addFilter("example.org");
            Assert.Equal("Filter has been updated.", message);
            addFilter("");
            Assert.Equal("Invalid filter!", message);
            addFilter("abcdefghijklmnopqrstuv");
            addFilter("ABCDEFGHIJKLMNOPQRSTU");
            // The keywords are cut to 20 characters, and the upper-case one still gets its own
            // row, so the comparison is case-sensitive.
            Assert.Equal(row("01", "INCLUDE", "example.org") + row("02", "INCLUDE", "abcdefghijklmnopqrst") + row("03", "INCLUDE", "ABCDEFGHIJKLMNOPQRST"), filters);
        }

        [Fact]
        public void RemovingAFilterByIdRenumbersTheRest()
        {
            addFilter("alpha");
            addFilter("beta");
            addFilter("gamma");
            // IDs match with or without the leading zero; the rows after the removed one are
            // renumbered.
            removeFilter("2");
            Assert.Equal("Filter named 'beta' has been removed.", message);
            Assert.Equal(row("01", "INCLUDE", "alpha") + row("02", "INCLUDE", "gamma"), filters);
            removeFilter("09");
            Assert.Equal("No such a filter has been found.", message);
            removeFilter("01");
            // One filter is left, so the buttons stay enabled until the last one goes.
            assertRemoveAndResetEnabled(true);
            removeFilter("01");
            Assert.Equal("", filters);
            assertRemoveAndResetEnabled(false);
        }

        [Fact]
        public void ResettingClearsTheListAndDisablesRemoveAndReset()
        {
            addFilter("alpha");
            addFilter("beta");
            control<Button>(form1, "resetFiltersButton").PerformClick();
            Assert.Equal("All filters have been removed.", message);
            Assert.Equal("", filters);
            assertRemoveAndResetEnabled(false);
        }

        [Fact]
        public void TheChosenActionIsShownForFiltersAddedAfterIt()
        {
            // The click checks excludeRB, which unchecks includeRB and so fires Form1's handler
            // with EXCLUDE.
            control<RadioButton>(form1, "excludeRB").PerformClick();
            addFilter("one");
            control<RadioButton>(form1, "includeRB").PerformClick();
            addFilter("two");
            Assert.Equal(row("01", "EXCLUDE", "one") + row("02", "INCLUDE", "two"), filters);
        }

        [Fact]
        public void OnlyATxtSourceFileIsSupported()
        {
            // Only the final extension counts, compared without regard to case.
            Assert.True(core.supportedFileFormat("/home/user/notes.TXT"));
            Assert.False(core.supportedFileFormat("/home/user/notes.csv"));
            Assert.False(core.supportedFileFormat("/home/user/notes.txt.html"));
        }

        [Fact]
        public void SavingAsTxtKeepsIncludedLinksNumbered()
        {
            addFilter("example");
            String written = save("see www.example.org/x and https://example.net/a/b here" + NL + "https://other.com/q", ".txt", "include", false, true);
            Assert.Equal("File has been saved.", message);
            Assert.Equal("1. http://www.example.org/x" + NL + "2. https://www.example.net/a/b" + NL + NL, written);
            // The "Working" dots stop once the save is done.
            Label working = control<Label>(form1, "workingLabel");
            String dots = working.Text;
            // The label must stay unchanged for the whole 1.5 s for the animation to count as
            // stopped.
            pumpUntil(DateTime.Now.AddMilliseconds(1500), () => working.Text != dots);
            Assert.Equal(dots, working.Text);
            // Writing to a destination that already exists is reported as a rewrite.
            save("www.example.org/x", ".txt", "include", false, false);
            Assert.Equal("File has been rewritten.", message);
        }

        [Fact]
        public void SkippingDuplicatesComparesLinksAsTheyAreWritten()
        {
            addFilter("example");
            String written = save("see http://example.com/a/b and www.example.org/x here" + NL + "https://other.com/q http://example.com/a/b www.example.org", ".txt", "include", true, true);
            Assert.Equal("1. http://www.example.com/a/b" + NL + "2. http://www.example.org/x" + NL + "3. http://www.example.org" + NL + NL, written);
        }

        [Fact]
        public void SavingAsHtmlEncodesTheLinksNotExcluded()
        {
            addFilter("other");
            // In exclude mode the link containing "other" is dropped; "&" becomes "&amp;" and "'"
            // becomes "&#39;" in both the href and the text.
            String written = save("www.example.com/?a=1&b='2' https://other.com/q", ".html", "exclude", false, false);
            String link = "http://www.example.com/?a=1&amp;b=&#39;2&#39;";
            Assert.Equal("<a href='" + link + "' style='color:black; text-decoration: none'><b>" + link + "</b><br></p>" + NL, written);
        }

        [Fact]
        public void SavingWithNoSourceNoMatchingLinkOrAnUnwritableDestinationWritesNothing()
        {
            Assert.Null(save(null, ".txt", "include", false, false));
            Assert.Equal("The source file seems to have disappeared.", message);
            addFilter("nothing");
            // The only link lacks "nothing", so nothing passes the include filter.
            Assert.Null(save("www.example.org/x plain words", ".txt", "include", false, false));
            Assert.Equal("No matching links in your data file have been found.", message);
            // A directory taking the output file's name makes the write fail; "exclude" lets the
            // link through so that a write is actually attempted.
            Directory.CreateDirectory(Path.Combine(folder, "links.txt"));
            Assert.Null(save("www.example.org/x", ".txt", "exclude", false, false));
            Assert.Equal("File could not be saved.", message);
        }
    }
}
