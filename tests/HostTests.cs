/*
 * Runs the console host as a child process under mono with the plug-in, types lines into its
 * standard input and asserts on the transcript it prints. Type returns the whole output once
 * closing standard input has ended the host's loop. LastRibbon cuts out what the last echoed
 * RIBBON printed, and Panels keeps the lines indented by exactly two spaces. Each call to Type
 * starts a fresh host, so no drawing, ribbon or tab carries over from one call to the next.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace MPTRibbon.Tests
{
    /// <summary>
    /// Drives the plug-in as a user does: the stand-in host loads it and takes typed lines.
    /// </summary>
    public class HostTests
    {
        private static string Type(params string[] lines)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "acad.exe MPTRibbon.dll")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process host = Process.Start(start))
            {
                // Every line, the last included, ends in a newline so the host reads it whole;
                // closing the input then makes ReadLine return null, which ends the host's loop
                // and lets it exit.
                host.StandardInput.Write(string.Join("\n", lines) + "\n");
                host.StandardInput.Close();
                // Output is read to the end before waiting for exit, so a full pipe cannot block
                // the host; carriage returns are dropped so the expected strings can use bare
                // newlines.
                string output = host.StandardOutput.ReadToEnd().Replace("\r", "");
                host.WaitForExit();
                return output;
            }
        }

        /// <summary>What the last RIBBON printed: tab lines, "  panel" lines and deeper item lines.</summary>
        private static string[] LastRibbon(string output)
        {
            // The host echoes each line after its prompt because its input is redirected, giving
            // the marker searched for here; it also prints a prompt before every read, including
            // the one that meets end of input, so "\nCommand: " always follows the printout.
            string last = output.Substring(output.LastIndexOf("Command: RIBBON\n") + "Command: RIBBON\n".Length);
            return last.Substring(0, last.IndexOf("\nCommand: ")).Split('\n').Where(l => l.Length > 0).ToArray();
        }

        private static string[] Panels(string[] ribbon)
        {
            // Tabs start in column zero, panels have two spaces, items four and a split button's
            // items six; so "  Edit" matches here while "    MPTPECLICK ..." does not.
            return ribbon.Where(l => Regex.IsMatch(l, "^  [^ ]")).Select(l => l.Trim()).ToArray();
        }

        [Fact]
        public void LoadingPrintsTheBanner()
        {
            Assert.Contains("\nMPTRibbon 1.0.0.0 Loaded\nCommand: MPTShowRibbon\n", Type());
        }

        [Fact]
        public void TheCommandLoadsTheLiteTabOnce()
        {
            string[] ribbon = LastRibbon(Type("RIBBON", "MPTLOADRIBBON", "MPTLOADRIBBON", "RIBBON"));

            Assert.Equal(new[] { "MPT Lite [MPTRibbonTab]" }, ribbon.Where(l => !l.StartsWith(" ")));
            Assert.Equal(new[] { "MPT Lite", "Edit", "Holes", "Fasteners", "Nuts", "Washers", "Steel Shapes" }, Panels(ribbon));
            // Six spaces put this button one step inside a split button.
            Assert.Contains("      MPTCFGCLICK Configuration", ribbon);
            Assert.DoesNotContain(ribbon, l => l.Contains("Alias Controls") || l.Contains("Block Manager") || l.Contains("(no image)"));
        }

        [Fact]
        public void TheLispFunctionLoadsTheFullTab()
        {
            string[] ribbon = LastRibbon(Type("RIBBON", "(MPTLoadRibbon \"full\")", "RIBBON"));

            Assert.Equal("MPT [MPTRibbonTab]", ribbon[0]);
            Assert.Equal(new[] { "MPT", "Edit", "Holes", "Fasteners", "Nuts", "Washers", "Steel Shapes",
                "Dimensioning", "General Utilities", "Bonus Programs", "Group Utilities" }, Panels(ribbon));
            Assert.Contains("      MPTAKACLICK Alias Controls", ribbon);
        }

        [Fact]
        public void TheLispFunctionRejectsAnyCountButOne()
        {
            string output = Type("RIBBON", "(MPTLoadRibbon)", "(MPTLoadRibbon \"a\" \"b\")", "RIBBON");

            // Neither call loads a tab, so the last RIBBON prints no lines.
            Assert.Equal(2, Regex.Matches(output, "\nInvalid number of arguments, expects 1\nnil\n").Count);
            Assert.Empty(LastRibbon(output));
        }

        [Fact]
        public void ShowRibbonActivatesTheLoadedTab()
        {
            Assert.Equal("MPT Lite [MPTRibbonTab] (active)", LastRibbon(Type("RIBBON", "MPTLOADRIBBON", "MPTSHOWRIBBON", "RIBBON"))[0]);
        }

        [Fact]
        public void APressCancelsEachActiveCommandThenSendsTheScript()
        {
            string output = Type("RIBBON", "MPTLOADRIBBON", "CLICK MPTPECLICK", "LINE", "'ZOOM", "CLICK MPTWASHCLICK", "CLICK MPTCFGCLICK");

            // With no command active nothing is cancelled; the script comes through as sent,
            // trailing space included.
            Assert.Contains("CLICK MPTPECLICK\nmscc_pedit \n", output);
            // LINE and 'ZOOM are unknown to the host, so both stay active and the press cancels
            // both before sending its script.
            Assert.Contains("CLICK MPTWASHCLICK\n*Cancel*\n*Cancel*\n(progn(setq mscc_w_t \"fw\")(princ)) mscc_wash \n", output);
            // The previous press left no command active, so no *Cancel* comes before this script.
            Assert.Contains("CLICK MPTCFGCLICK\nmscc_mpt \n", output);
        }

        [Fact]
        public void ATabLoadedBeforeTheRibbonIsAttachedWhenRibbonEnds()
        {
            // Two separate hosts: the tab loaded before any ribbon exists shows the same once
            // RIBBON runs, whether or not NEW opened another drawing first.
            string[] inNewDrawing = LastRibbon(Type("MPTLOADRIBBON", "NEW", "RIBBON"));
            string[] inFirstDrawing = LastRibbon(Type("MPTLOADRIBBON", "RIBBON"));

            Assert.Equal(new[] { "MPT Lite [MPTRibbonTab]" }, inNewDrawing.Where(l => !l.StartsWith(" ")));
            Assert.Equal(inNewDrawing, inFirstDrawing);
        }
    }
}
