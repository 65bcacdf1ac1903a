/*
 * Runs the player's online paths against a DummyServer.FileServer started on a free loopback port,
 * with the server's log of requests captured in a StringWriter. Each test copies the player,
 * points its master config at that port and optionally edits the config, builds a folder of
 * replies, a book zip and images, and runs a player script while the server is up. Disposing the
 * server ends the run before the assertions, so the request log is complete when it is checked.
 * The assertions read the server log, the game log, the screen dumps and the files left in the
 * player copy or the data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Phonics.Tests
{
    /// <summary>
    /// The online paths against the dummy-server stand-in (stubs/DummyServer), started here on a
    /// free port. Each run uses a fresh copy of the player whose shipped master config names that
    /// port, since downloads land in the copy's StreamingAssets (IsOnlyLocalDummy).
    /// </summary>
    public class OnlineTests : PlayerTest
    {
        const string c_config = "StreamingAssets/dummy_api/cfg_2022_gmate_hb_20230822.txt";
        /// <summary>
        /// The four taps that open the debug panel; the panel test shows they must come as the
        /// start of the count, so a stray tap before them keeps the panel shut.
        /// </summary>
        const string c_openPanel = "click VisibleBtn_1\nclick VisibleBtn_1\nclick VisibleBtn_2\nclick VisibleBtn_1\n";
        /// <summary>
        /// Logs in as student01 and waits 5 s so that the login reply, online or local, has arrived
        /// before the next command.
        /// </summary>
        const string c_login = "type Id student01\ntype Pwd 1234\nclick loginBtn\nwait 5\n";

        static int FreePort()
        {
            // Binding to port 0 makes the system pick a free port; stopping the listener releases
            // it so the FileServer can bind the same number.
            TcpListener t_probe = new TcpListener(IPAddress.Loopback, 0);
            t_probe.Start();
            int t_port = ((IPEndPoint)t_probe.LocalEndpoint).Port;
            t_probe.Stop();
            return t_port;
        }

        /// <summary>A copy of the player with no downloaded books, its master config on s_port and changed by s_edit.</summary>
        string CopyPlayer(int s_port, Func<string, string> s_edit = null)
        {
            string t_dir = CopyOfProgram();
            string t_books = Path.Combine(t_dir, "StreamingAssets", "books");
            // Removing the shipped books means every book file the player uses in these tests must
            // come from the server.
            if (Directory.Exists(t_books)) Directory.Delete(t_books, true);
            string t_cfg = Path.Combine(t_dir, c_config);
            // The port is swapped in before s_edit runs, so an edit can insert addresses that use
            // the new port.
            string t_text = File.ReadAllText(t_cfg).Replace("127.0.0.1:8471", "127.0.0.1:" + s_port);
            File.WriteAllText(t_cfg, s_edit == null ? t_text : s_edit(t_text));
            return t_dir;
        }

        /// <summary>
        /// A stand-in JPEG (start, frame header 600x400, padding, end) that is big enough for every
        /// size check on covers and pictures.
        /// </summary>
        static void WriteImage(string s_path)
        {
            byte[] t_head = { 0xFF, 0xD8, 0xFF, 0xC0, 0x00, 0x11, 0x08, 0x01, 0x90, 0x02, 0x58, 0x03, 0x01, 0x22, 0x00, 0x02, 0x11, 0x01, 0x03, 0x11, 0x01 };
            // The image is 2048 bytes: the header at the start, zeros after it and the end marker
            // in the last two bytes; the cover test checks this exact size to show the file was
            // saved unchanged.
            byte[] t_img = new byte[2048];
            t_head.CopyTo(t_img, 0);
            t_img[t_img.Length - 2] = 0xFF;
            t_img[t_img.Length - 1] = 0xD9;
            Directory.CreateDirectory(Path.GetDirectoryName(s_path));
            File.WriteAllBytes(s_path, t_img);
        }

        /// <summary>
        /// What the server serves, as the README builds it: the dummy_api replies, book 10001's zip
        /// (its voices, named from the book's p2 fields), its pictures as loose files, and its cover.
        /// </summary>
        string MakeServedFolder()
        {
            // A fresh data path serves as the server's root, so each test can change its replies
            // without touching the shipped ones.
            string t_root = NewDataPath();
            string t_api = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "dummy_api");
            Directory.CreateDirectory(Path.Combine(t_root, "dummy_api"));
            foreach (string t_file in Directory.GetFiles(t_api)) File.Copy(t_file, Path.Combine(t_root, "dummy_api", Path.GetFileName(t_file)));

            string t_book = File.ReadAllText(Path.Combine(t_api, "init_mybook_dsc_10001.txt"));
            Directory.CreateDirectory(Path.Combine(t_root, "books"));
            using (ZipArchive t_zip = ZipFile.Open(Path.Combine(t_root, "books", "bk_10001.zip"), ZipArchiveMode.Create))
            {
                HashSet<string> t_voices = new HashSet<string>();
                // Each distinct p2 value becomes one voice entry of 2000 zero bytes; the HashSet
                // keeps a repeated value from adding a second entry with the same name.
                foreach (Match m in Regex.Matches(t_book, "\"p2\":\"([^\"]+)\""))
                {
                    if (t_voices.Add(m.Groups[1].Value))
                        using (Stream t_out = t_zip.CreateEntry("voice/" + m.Groups[1].Value + ".mp3").Open()) t_out.Write(new byte[2000], 0, 2000);
                }
            }
            // Pictures are served as loose files beside the zip, not inside it, and the cover sits
            // under books/title.
            foreach (string t_img in new[] { "cat", "dog", "bird", "bg_park" })
                WriteImage(Path.Combine(t_root, "books", "bk_10001", "image", t_img + ".jpg"));
            WriteImage(Path.Combine(t_root, "books", "title", "bk_10001.jpg"));
            return t_root;
        }

        [Fact]
        public void DebugPanelOpensOnItsTapSequenceAndTogglesModes()
        {
            string t_out = PlayerRun.Run("wait 3\n"
                + "click VisibleBtn_2\n" + c_openPanel + "tree\n"
                + "click VisibleBtn_reset\n" + c_openPanel + "tree\n"
                + "click OnlineBtn\nclick BtnOk\nclick RealServiceBtn\nclick BtnOk\nclick DebugModeBtn\ntree");
            // Pieces 1, 2 and 3 are read as the DebugUI parts of the first, second and third tree
            // dumps, in order.
            string[] t_trees = t_out.Split("DebugUI(Clone)");

            // 2,1,1,2,1: the sequence must start the count, so the panel stays shut until reset.
            Assert.DoesNotContain("OnlineBtn", t_trees[1]);
            // After reset and the tap sequence the defaults show: online off, debug mode on.
            Assert.Contains("OnlineBtn [button]\n      StateTxt \"X\"", t_trees[2]);
            Assert.Contains("DebugModeBtn [button]\n      StateTxt \"O\"", t_trees[2]);
            // Each toggle is confirmed with BtnOk, giving online on, real service on and debug
            // mode off.
            Assert.Contains("OnlineBtn [button]\n      StateTxt \"O\"", t_trees[3]);
            Assert.Contains("RealServiceBtn [button]\n      StateTxt \"O\"", t_trees[3]);
            Assert.Contains("DebugModeBtn [button]\n      StateTxt \"X\"", t_trees[3]);
            Assert.Contains("DscrptTxt \"실서버로부터 실제 API로 연동한 data를 가져옵니다.\"", t_trees[3]);
        }

        [Fact]
        public void OnlineBookDownloadsFromTheServerUnzipsAndOpensTheLesson()
        {
            int t_port = FreePort();
            string t_player = CopyPlayer(t_port);
            string t_data = NewDataPath();
            StringWriter t_served = new StringWriter();
            string t_out;
            // The server stays up only for the run; the using block disposes it before the logs
            // are read.
            using (new DummyServer.FileServer(MakeServedFolder(), t_port, t_served))
            {
                t_out = PlayerRun.Run("wait 3\n" + c_openPanel + "click OnlineBtn\nclick BtnOk\nclick VisibleBtn_1\n" + c_login
                    + "click 10001\nwait 5\nclick rPrf(Clone)\nwait 6\nscene", t_data, t_player);
            }
            string t_log = PlayerRun.GameLog(t_data);
            string t_books = Path.Combine(t_player, "StreamingAssets", "books");

            // The login is posted with a JSON head that carries the version and the typed user id.
            Assert.Contains("POST /dummy_api/init_login.txt 200 {\"head\":{\"ver\":\"v001\",\"user_id\":\"student01\"", t_served.ToString());
            Assert.Contains("POST /dummy_api/init_mybook_dsc_10001.txt 200", t_served.ToString());
            // The zip is asked for with HEAD and then fetched with GET, both answered 200.
            Assert.Contains("HEAD /books/bk_10001.zip 200", t_served.ToString());
            Assert.Contains("GET /books/bk_10001.zip 200", t_served.ToString());
            Assert.Contains("GET /books/bk_10001/image/bg_park.jpg 200", t_served.ToString());
            Assert.True(File.Exists(Path.Combine(t_data, "dummy_api", "init_mybook_dsc_10001.txt")));
            Assert.True(File.Exists(Path.Combine(t_books, "bk_10001", "voice", "s_my_dog_is_big.mp3")));
            Assert.True(File.Exists(Path.Combine(t_books, "bk_10001", "image", "cat.jpg")));
            Assert.Contains("\"bookseq_10001\":\"i:1\"", File.ReadAllText(Path.Combine(t_data, "PlayerPrefs.json")));
            Assert.Contains("PopupDownload.SetWordList.0", t_log);
            Assert.Contains("PopupMngr.DrawDownloadPopup.0  s_doneCnt: 4  s_totalCnt: 4", t_log);
            Assert.DoesNotContain("server에 다음의 파일들이 없습니다", t_log);
            Assert.Contains("voice/s_my_dog_is_big.mp3  t_found: True", t_log);
            // The scene name printed alone on a line shows the lesson scene was reached.
            Assert.Matches("(^|\n)Cntt_431_stepstudy\n", t_out);
        }
        [Fact]
        public void LobbyFetchesAMissingCoverAndShowsIt()
        {
            int t_port = FreePort();
            string t_player = CopyPlayer(t_port);
            string t_data = NewDataPath();
            StringWriter t_served = new StringWriter();
            using (new DummyServer.FileServer(MakeServedFolder(), t_port, t_served))
            {
                // No debug panel is opened, so this login runs in whatever mode the copy starts
                // in, and the lobby still asks the server for the deleted cover.
                PlayerRun.Run("wait 3\n" + c_login + "scene", t_data, t_player);
            }
            string t_log = PlayerRun.GameLog(t_data);

            Assert.Contains("GET /books/title/bk_10001.jpg 200", t_served.ToString());
            // 2048 is the size WriteImage writes, so the cover was stored byte for byte.
            Assert.Equal(2048, new FileInfo(Path.Combine(t_player, "StreamingAssets", "books", "title", "bk_10001.jpg")).Length);
            Assert.Contains("LobbyManager.DownloadFile.3   m:0  t_fullPathName: books/title/bk_10001.jpg", t_log);
            // The absence of the loading line shows the lobby drew the fetched cover.
            Assert.DoesNotContain("icon_logo loading.   t_imgName: bk_10001", t_log);
        }

        /// <summary>Logs in online against a served folder whose login reply s_reply changes (null: none).</summary>
        string LoginOnline(string s_reply, string s_after)
        {
            int t_port = FreePort();
            string t_player = CopyPlayer(t_port);
            string t_served = MakeServedFolder();
            string t_login = Path.Combine(t_served, "dummy_api", "init_login.txt");
            // A null reply deletes the login file, so the server answers 404, as the retry test's
            // pattern expects.
            if (s_reply == null) File.Delete(t_login); else File.WriteAllText(t_login, s_reply);
            StringWriter t_log = new StringWriter();
            using (new DummyServer.FileServer(t_served, t_port, t_log))
            {
                // A null data path is passed; these tests check only the server's log, which is
                // returned.
                PlayerRun.Run("wait 3\n" + c_openPanel + "click OnlineBtn\nclick BtnOk\nclick VisibleBtn_1\n" + c_login + s_after, null, t_player);
            }
            return t_log.ToString();
        }

        [Fact]
        public void RetryInTheNetworkErrorPopupSendsTheWholeCommandAgain()
        {
            // No login reply: two tries fail, and the popup's Yes sends the login again.
            string t_served = LoginOnline(null, "wait 5\nclick BtnYes\nwait 2");

            // 3 is two failed tries before the popup plus one more sent by its Yes; the pattern
            // checks that each try carries the whole request, head and body.
            Assert.Equal(3, Regex.Matches(t_served, "POST /dummy_api/init_login.txt 404 \\{\"head\":\\{.*\"body\":").Count);
        }

        [Fact]
        public void AReplyThatIsNotJsonLetsTheSameCommandBeSentAgain()
        {
            string t_served = LoginOnline("not json", "click loginBtn\nwait 3");

            // 2 is the first login, whose reply is not JSON, plus the login clicked again
            // afterwards.
            Assert.Equal(2, Regex.Matches(t_served, "POST /dummy_api/init_login.txt 200").Count);
        }

        /// <summary>The shipped config with the app's newer version s_version and a download address.</summary>
        string CopyPlayerWithVersion(string s_version)
        {
            // Each Replace matches exact text of the shipped config, so if that text differs the
            // edit is skipped silently and the notice assertions fail; no server is started in
            // these tests, so the port only fills the copy's config.
            return CopyPlayer(FreePort(), t => t.Replace("\"last_version_pc\":\"1.0.0\"", "\"last_version_pc\":\"" + s_version + "\"")
                .Replace("\"last_version_pc_dsc\":\"\"", "\"last_version_pc_dsc\":\"Phonics " + s_version + "\"")
                .Replace("\"fetch_pc_test\":\"\"", "\"fetch_pc_test\":\"http://127.0.0.1/setup/phonics_setup.exe\""));
        }

        // The master config is read once the Login scene shows, so the notice stays until it is answered.
        [Fact]
        public void NewerVersionInTheConfigShowsTheUpdateNoticeAndOkOpensTheDownloadAndQuits()
        {
            // The player's own version stays 1.0.0, so 2.0.0 is newer in its major part, and the
            // notice offers only OK.
            string t_out = PlayerRun.Run("wait 3\ntree\nclick BtnOk\nwait 1\nscene", null, CopyPlayerWithVersion("2.0.0"));

            Assert.Contains("TextTitle \"새 버전 알림\"", t_out);
            Assert.Contains("Phonics 2.0.0", t_out);
            Assert.DoesNotContain("BtnNo", t_out);
            Assert.Contains("OpenURL http://127.0.0.1/setup/phonics_setup.exe", t_out);
            // It quit: the scene command after it never ran.
            Assert.DoesNotMatch("\n(App|Login)\n", t_out.Substring(t_out.IndexOf("OpenURL")));
        }

        [Fact]
        public void PatchLevelUpdateAsksAndNoKeepsTheApp()
        {
            // 1.0.1 differs only in its last part, so the notice also offers No, and choosing it
            // leaves the app at the Login scene.
            string t_out = PlayerRun.Run("wait 3\ntree\nclick BtnNo\nwait 3\nscene\ntree", null, CopyPlayerWithVersion("1.0.1"));

            Assert.Contains("TextTitle \"새 버전 알림\"", t_out);
            Assert.Contains("BtnNo [button]", t_out);
            Assert.DoesNotContain("OpenURL", t_out);
            Assert.Matches("(^|\n)Login\n", t_out);
            Assert.Contains("loginBox", t_out);
        }

        [Fact]
        public void ErrorReportIsKeptLocallyAndSentToTheLogPathOnTheRealService()
        {
            int t_port = FreePort();
            // The report address points at the same test server, and is_registerrlog turns sending
            // on.
            string t_player = CopyPlayer(t_port, t => t
                .Replace("\"reallog_path\":\"\"", "\"reallog_path\":\"http://127.0.0.1:" + t_port + "/dummy_api/regist_errorreport.txt\"")
                .Replace("\"is_registerrlog\":\"false\"", "\"is_registerrlog\":\"true\""));
            string t_data = NewDataPath();
            StringWriter t_served = new StringWriter();
            using (new DummyServer.FileServer(MakeServedFolder(), t_port, t_served))
            {
                PlayerRun.Run("wait 3\n" + c_openPanel + "click RealServiceBtn\nclick BtnOk\nclick VisibleBtn_1\n" + c_login, t_data, t_player);
            }
            // Local reports are kept under DebugLog in subfolders, matched here by user id and the
            // E000 prefix.
            string[] t_local = Directory.GetFiles(Path.Combine(t_data, "DebugLog"), "log_E000_student01_*.txt", SearchOption.AllDirectories);

            Assert.Single(t_local);
            // The report's subfolder is named by the local date in yyyyMMdd form.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), Path.GetFileName(Path.GetDirectoryName(t_local[0])));
            Assert.Contains("Login is done.  userId: student01", File.ReadAllText(t_local[0]));
            // The posted report must carry apicode 120101 and the same text that was kept locally.
            Assert.Matches("POST /dummy_api/regist_errorreport.txt 200 .*\"apicode\":\"120101\".*\"err_report\":\"Login is done.  userId: student01\"", t_served.ToString());
        }
    }
}
