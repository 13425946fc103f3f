/*
 * Tests IniConfigFile on throwaway files in the temp directory. It covers writing, reading and
 * deleting keys and sections, listing names, and walking every parameter in order. It also covers
 * the ConfigControl stamps written on access and opening the file in an editor. Each new file
 * already holds a ConfigControl section, which the listings and the walk include.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

using DRADAVAN;

namespace FLDIGI_UDP.Tests
{
    /// <summary>
    /// IniConfigFile, through the kernel32 replacement in stubs/.
    /// </summary>
    public class Ini_Tests
    {
        private static IniConfigFile New_Ini_File()
        {
            // A GUID in the name gives each test its own file, so tests do not share data.
            string TheFilename = Path.Combine(Path.GetTempPath(), "FLDIGI_UDP_Tests_" + Guid.NewGuid().ToString("N") + ".ini");
            return new IniConfigFile(TheFilename);
        }

        [Fact]
        public void Set_Read_Delete_And_List_Round_Trip()
        {
            IniConfigFile TheIni = New_Ini_File();

            TheIni.SetParameter("Radio", "Band", "20m", "Band in use");
            TheIni.SetParameter("Radio", "Mode", "USB");
            Assert.Equal("20m", TheIni.GetParameter("Radio", "Band"));
            // An empty key lists the section's keys, and an empty section and key list the
            // sections, each name ending in CRLF.
            Assert.Equal("Band\r\nMode\r\n", TheIni.GetParameter("Radio", ""));
            Assert.Equal("ConfigControl\r\nRadio\r\n", TheIni.GetParameter("", ""));

            // An empty value deletes just the key; below, an empty key and value delete the whole
            // section.
            TheIni.SetParameter("Radio", "Band", "");
            Assert.Equal("", TheIni.GetParameter("Radio", "Band"));
            Assert.Equal("Mode\r\n", TheIni.GetParameter("Radio", ""));

            TheIni.SetParameter("Radio", "", "");
            Assert.Equal("ConfigControl\r\n", TheIni.GetParameter("", ""));
            Assert.Equal("", TheIni.GetParameter("Radio", "Mode"));
            Assert.DoesNotContain("Radio", File.ReadAllText(TheIni.ConfigFilename));
            // Split at semicolons, exactly one comment piece starts with dashes, so the deleted
            // section's divider went with it.
            Assert.Single(File.ReadAllText(TheIni.ConfigFilename).Split(';'), s => s.StartsWith("-----"));

            // A section with no divider above it goes alone, and the comment of the value above
            // it stays.
            TheIni.SetParameter("Radio", "Band", "20m", "Band in use");
            // Appended by hand, so [Extra] has no divider or comment above it; deleting it must
            // keep Radio's value and comment intact.
            File.AppendAllText(TheIni.ConfigFilename, "[Extra]\r\nKey=1\r\n");
            TheIni.SetParameter("Extra", "", "");
            Assert.Equal("20m", TheIni.GetParameter("Radio", "Band"));
            Assert.Contains("; Band in use", File.ReadAllText(TheIni.ConfigFilename));
            TheIni.Delete();
        }

        [Fact]
        public void Walk_Visits_Every_Parameter_In_Order()
        {
            IniConfigFile TheIni = New_Ini_File();
            TheIni.SetParameter("Radio", "Band", "20m");
            TheIni.SetParameter("Radio", "Mode", "USB");
            TheIni.SetParameter("Network", "XMLRPC", "7362");

            List<string> TheWalk = new List<string>();
            // GetFirstParameter and GetNextParameter return false once nothing is left; the
            // GetCurrent methods read the parameter the walk stopped on.
            for (bool More = TheIni.GetFirstParameter(); More; More = TheIni.GetNextParameter())
                TheWalk.Add(TheIni.GetCurrentSection() + "/" + TheIni.GetCurrentKey() + "=" + TheIni.GetCurrentValue());

            // Only the keys of the four ConfigControl stamps are compared, because their values
            // hold times and application info that change.
            Assert.Equal(new[] { "ConfigControl/Application", "ConfigControl/Created", "ConfigControl/Updated", "ConfigControl/Accessed" }, TheWalk.GetRange(0, 4).ConvertAll(s => s.Substring(0, s.IndexOf('='))));
            Assert.Equal(new[] { "Radio/Band=20m", "Radio/Mode=USB", "Network/XMLRPC=7362" }, TheWalk.GetRange(4, 3));
            // Seven in all: four stamps, then the three values in the order they were set.
            Assert.Equal(7, TheWalk.Count);
            TheIni.Delete();
        }

        [Fact]
        public void Marked_Writes_And_Reads_Stamp_ConfigControl()
        {
            IniConfigFile TheIni = New_Ini_File();
            // Both stamps are blanked with calls whose last argument is false, so these writes do
            // not stamp Updated again.
            TheIni.SetParameter("ConfigControl", "Updated", "", "", 33, false);
            TheIni.SetParameter("ConfigControl", "Accessed", "", "", 33, false);
            // A read with false leaves Accessed empty, as a later assert confirms.
            Assert.Equal("", TheIni.GetParameter("ConfigControl", "Updated", false));

            // An ordinary write stamps Updated with today's time but leaves Accessed empty.
            TheIni.SetParameter("Radio", "Band", "20m");
            Assert.Equal(DateTime.Parse(TheIni.GetParameter("ConfigControl", "Updated", false)).Date, DateTime.Today);
            Assert.Equal("", TheIni.GetParameter("ConfigControl", "Accessed", false));

            // An ordinary read stamps Accessed.
            TheIni.GetParameter("Radio", "Band");
            Assert.Equal(DateTime.Parse(TheIni.GetParameter("ConfigControl", "Accessed", false)).Date, DateTime.Today);
            Assert.StartsWith(APP.GetApplicationConfigInfo(), TheIni.GetParameter("ConfigControl", "Application", false));
            TheIni.Delete();
        }

        [Fact]
        public void Edit_Opens_The_Config_File_In_The_Configured_Editor()
        {
            // ConfigFile here is the shared config in the test directory, so the Options section
            // is removed again at the end.
            new Globals(0);
            string TheEditor = Form_Host.Recorder("Editor");
            Globals.ConfigFile.SetParameter("Options", "Editor", TheEditor);

            // Edit returns 0, and the recorder set as the editor received the config file's path.
            Assert.Equal(0, Globals.ConfigFile.Edit());
            Assert.Equal(Globals.ConfigFile.ConfigFilename, Form_Host.Recorded(TheEditor));
            Globals.ConfigFile.SetParameter("Options", "", "");
        }
    }
}
