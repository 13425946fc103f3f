/*
 * Tests the library's helpers as a caller sees them. They cover locator and distance maths, string
 * and number conversions with their fallbacks, and datagram packing. They also cover endpoint
 * parsing, cutting XML from packets, a journal file, tally merging, and some APP and config
 * helpers. Each test compares fixed inputs with expected outputs.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

using DRADAVAN;

namespace FLDIGI_UDP.Tests
{
    /// <summary>
    /// The library's helpers, for a caller.
    /// </summary>
    public class Library_Tests
    {
        [Fact]
        public void Geo_Locators_Both_Ways_And_Distances()
        {
            Assert.Equal("FN31pr", Geo.CalculateGridsquareFromCoordinates(41.714775, -72.727260));
            // The optional last argument cuts the locator to its first four characters.
            Assert.Equal("FN31", Geo.CalculateGridsquareFromCoordinates(41.714775, -72.727260, 4));
            // Normalising gives upper-case field letters and lower-case subsquare letters.
            Assert.Equal("FN31pr", Geo.NormalizeGridSquare("fn31PR"));

            // A locator gives the centre of its square.
            Assert.Equal(41.7291667, Geo.CalculateLatitudeFromGridsquare("FN31pr"), 6);
            // Traced: F gives -80 and 3 adds 6 to reach -74. p adds 15 times 5 minutes, 1.25
            // degrees, to reach -72.75. Half a subsquare, 2.5 minutes, then makes -72.7083333.
            Assert.Equal(-72.7083333, Geo.CalculateLongitudeFromGridsquare("FN31pr"), 6);

            // One degree along the equator is about 69.093, so distances come out in miles; the
            // haversine form gives the same below.
            Assert.Equal(69.093, Geo.CalculateDistanceFromCoordinates(0, 0, 0, 1), 3);
            // The same point twice gives exactly 0.
            Assert.Equal(0, Geo.CalculateDistanceFromCoordinates(51.3, 0, 51.3, 0));
            Assert.Equal(69.093, Geo.CalculateDistanceFromCoordinatesHaversine(0, 0, 1, 0), 3);
            Assert.Equal(90.0, Geo.CalculateHeadingFromCoordinates(0, 0, 0, 1), 6);
            // 100 km is 62.1371 miles to four places, and the reverse call gets back 100.
            Assert.Equal(62.1371, Geo.KilometersToMiles(100), 4);
            Assert.Equal(100.0, Geo.MilesToKilometers(62.1371), 4);
        }

        [Fact]
        public void Conv_Conversions_And_Their_Defaults()
        {
            // Only the lone LF gains a CR; the existing CRLF is not doubled.
            Assert.Equal("a\r\nb\r\nc", Conv.LF_to_CRLF("a\nb\r\nc"));
            Assert.Equal("255", Conv.HexToDecimal("FF"));
            // Text that is not hex gives the word Error as the result.
            Assert.Equal("Error", Conv.HexToDecimal("ZZ"));
            // The hex form is 0x followed by eight upper-case digits.
            Assert.Equal("0x000000FF", Conv.DecimalToHex("255"));
            // Two hex digits per character: A is 41 and B is 42.
            Assert.Equal("4142", Conv.ConvertToHex("AB"));
            Assert.Equal("AB", Conv.ConvertToString(Conv.ConvertToBytes("AB")));
            // Text that does not parse returns the default passed in, here 7.
            Assert.Equal(7, Conv.StringToInt32("seven", 7));
            Assert.Equal(14070000L, Conv.StringToInt64("14070000"));
            Assert.Equal("Hello World", Conv.CamelCase("hello WORLD"));
            Assert.True(Conv.ConvertToBoolean("TRUE"));
            // Text that is not a boolean falls back to the default passed in, here true.
            Assert.True(Conv.ConvertToBoolean("maybe", true));
            // false converts to NO, not to False.
            Assert.Equal("NO", Conv.ConvertToString(false));
            Assert.Equal("abc", Conv.Truncate("abcdef", 3));
        }

        [Fact]
        public void DataGram_Packed_And_Read_Back()
        {
            DataGram TheDataGram = new DataGram();
            TheDataGram.m_Command = DataGramCommand.Message;
            TheDataGram.m_Name = "W1AW";
            // The non-ASCII character checks that the message survives packing unchanged.
            TheDataGram.m_Message = "73 de é";

            DataGram TheCopy = new DataGram(TheDataGram.ToBuffer());

            Assert.Equal(DataGramCommand.Message, TheCopy.m_Command);
            Assert.Equal("W1AW", TheCopy.m_Name);
            Assert.Equal("73 de é", TheCopy.m_Message);

            TheDataGram.m_Name = "";
            // An empty name comes back as null, not as an empty string.
            Assert.Null(new DataGram(TheDataGram.ToBuffer()).m_Name);
        }

        [Fact]
        public void TCPIP_Endpoints_And_Packets()
        {
            Assert.Equal(new IPEndPoint(IPAddress.Loopback, 8080), TCPIP.GetIPEndPoint("127.0.0.1:8080"));
            // With no port, or a port that is not a number, the endpoint takes port 23.
            Assert.Equal(23, TCPIP.GetIPEndPoint("127.0.0.1").Port);
            Assert.Equal(23, TCPIP.GetIPEndPoint("127.0.0.1:port").Port);
            // The broadcast address keeps the first three bytes and sets the last one to 255.
            Assert.Equal(IPAddress.Parse("192.168.1.255"), TCPIP.GetIPv4_BroadcastAddress(IPAddress.Parse("192.168.1.20")));

            byte[] ThePacket = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><radio><freq>7</freq></radio>trailing");
            // Only the text up to the root's closing tag is returned; the trailing bytes are
            // dropped.
            Assert.Equal("<?xml version=\"1.0\"?><radio><freq>7</freq></radio>", TCPIP.DisplayN1MM(ref ThePacket));
            byte[] TheUnclosed = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><radio>");
            // Without a closing root tag the result is empty.
            Assert.Equal("", TCPIP.DisplayN1MM(ref TheUnclosed));

            byte[] TheText = Encoding.UTF8.GetBytes("73 de W1AW");
            Assert.Equal("73 de W1AW", TCPIP.DisplayRawPacket(ref TheText, TheText.Length));
            Assert.Equal("UDP Active", TCPIP.Show_IP_Status(IP_Status.IP_UDP_Active));
        }

        [Fact]
        public void Journal_Written_And_Cleared_And_No_File_Name_Does_Nothing()
        {
            string TheFilename = Path.Combine(Path.GetTempPath(), "FLDIGI_UDP_Tests_" + Guid.NewGuid().ToString("N") + ".log");
            Journal TheJournal = new Journal(TheFilename);

            TheJournal.Write("QSO 1");
            TheJournal.Write("QSO 2");
            // Each Write adds one line ending in CRLF.
            Assert.Equal("QSO 1\r\nQSO 2\r\n", File.ReadAllText(TheFilename));
            TheJournal.WriteTrailer("END");
            Assert.EndsWith("END\r\n", File.ReadAllText(TheFilename));

            TheJournal.Clear();
            // Clear deletes the file.
            Assert.False(File.Exists(TheFilename));

            // A journal with no file name takes writes and clears without throwing.
            Journal TheUnnamed = new Journal();
            TheUnnamed.Write("QSO 3");
            TheUnnamed.Clear();
        }

        [Fact]
        public void TallyTable_Merges_Tallies_Of_A_Key()
        {
            TallyTable TheTable = new TallyTable();
            TallyItem TheFirst = new TallyItem(TimeSpan.FromMinutes(30), 5);

            // The second item, 60 minutes and 5, merges into the first under the same key. The
            // spans add up to 1.5 hours, but the expected count is 6.
            TheTable.AddTally("W1AW", TheFirst);
            TheTable.AddTally("W1AW", new TallyItem(TimeSpan.FromMinutes(60), 5));
            // A TallyItem built without a count gets 1.
            TheTable.AddTally("K1JT", new TallyItem(TimeSpan.FromMinutes(6)));

            Assert.Equal("Span=1.5, Count=6", TheTable["W1AW"].ToString());
            // AddTally leaves the item passed in unchanged.
            Assert.Equal(5, TheFirst.Count);
            Assert.Equal(1, TheTable["K1JT"].Count);
            Assert.Equal(2, TheTable.Count);
        }

        [Fact]
        public void StringVector_And_APP_Helpers()
        {
            // ToString lists each element with its index inside braces; an empty vector gives {}.
            Assert.Equal("{[0]=a,[1]=b}", new StringVector("a", "b").ToString());
            Assert.Equal("{}", new StringVector(0).ToString());

            // A config that is loaded from no file takes a new section.
            XmlConfigFile TheXml = new XmlConfigFile(Path.Combine(Path.GetTempPath(), "FLDIGI_UDP_Tests_" + Guid.NewGuid().ToString("N") + ".xml"));
            // A file that does not exist still loads, and parameters can then be set and read.
            TheXml.Load();
            TheXml.SetParameter("Radio", "Band", "20m");
            Assert.Equal("20m", TheXml.GetParameter("Radio", "Band"));

            // One level up drops the last path part. Going above the root gives empty text, and a
            // negative level returns the path unchanged.
            Assert.Equal(@"C:\a", APP.GetParentDirectory(@"C:\a\b", 1));
            Assert.Equal("", APP.GetParentDirectory(@"C:\a\b", 3));
            Assert.Equal(@"C:\a\b", APP.GetParentDirectory(@"C:\a\b", -1));
            // APP_OK has the message OK; APP_Not_Initialized has none.
            Assert.Equal("OK", APP.AppErrorCode_Message(AppErrorCode.APP_OK));
            Assert.Equal("", APP.AppErrorCode_Message(AppErrorCode.APP_Not_Initialized));
            // ShowException's text includes the exception's message in the form Message=boom.
            Assert.Contains("Message=boom", APP.ShowException(new Exception("boom")));
        }
    }
}
