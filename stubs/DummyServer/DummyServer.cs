// Stand-in for the game's dummy server (the "FTP Dummy API" host and its file path): a plain file
// server on 127.0.0.1 that answers POST, GET and HEAD with the file the path names under a folder.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace DummyServer
{
    /// <summary>
    /// Serves the files of one folder: the dummy_api replies (the game POSTs to them), the book
    /// zips and media (HEAD and GET). A POST body is read and shown, not stored. A missing file is 404.
    /// Each request is written as one line: method, path, status, and a POST's body.
    /// </summary>
    public sealed class FileServer : IDisposable
    {
        readonly string root;
        readonly HttpListener listener = new HttpListener();
        readonly TextWriter log;

        public FileServer(string s_folder, int s_port, TextWriter s_log)
        {
            root = Path.GetFullPath(s_folder);
            log = TextWriter.Synchronized(s_log);
            listener.Prefixes.Add("http://127.0.0.1:" + s_port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext t_ctx;
                try { t_ctx = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(t_ctx));
            }
        }

        void Answer(HttpListenerContext s_ctx)
        {
            HttpListenerRequest t_req = s_ctx.Request;
            HttpListenerResponse t_res = s_ctx.Response;
            string t_body = "";
            try
            {
                using (StreamReader t_reader = new StreamReader(t_req.InputStream, Encoding.UTF8)) t_body = t_reader.ReadToEnd();
                string t_relPath = Uri.UnescapeDataString(t_req.Url.AbsolutePath).TrimStart('/');
                string t_file = Path.GetFullPath(Path.Combine(root, t_relPath));
                bool t_isKnown = t_req.HttpMethod == "GET" || t_req.HttpMethod == "HEAD" || t_req.HttpMethod == "POST";
                if (!t_isKnown) t_res.StatusCode = 405;
                else if (!t_file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(t_file)) t_res.StatusCode = 404;
                else
                {
                    byte[] t_bytes = File.ReadAllBytes(t_file);
                    t_res.StatusCode = 200;
                    t_res.ContentType = t_file.EndsWith(".txt") ? "text/plain; charset=utf-8" : "application/octet-stream";
                    t_res.ContentLength64 = t_bytes.Length;
                    if (t_req.HttpMethod != "HEAD") t_res.OutputStream.Write(t_bytes, 0, t_bytes.Length);
                }
                log.WriteLine(t_req.HttpMethod + " " + t_req.Url.AbsolutePath + " " + t_res.StatusCode + (t_body.Length > 0 ? " " + t_body : ""));
            }
            catch (Exception e)
            {
                log.WriteLine(t_req.HttpMethod + " " + t_req.Url.AbsolutePath + " failed: " + e.Message);
            }
            finally
            {
                try { t_res.Close(); } catch (Exception) { }
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }

    static class Program
    {
        /// <summary>DummyServer &lt;folder&gt; [port]: serves the folder on 127.0.0.1 (port 8471, as the shipped master config names) until Ctrl+C.</summary>
        static int Main(string[] args)
        {
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: DummyServer <folder> [port]   (the folder must exist)");
                return 1;
            }
            int t_port = args.Length > 1 ? int.Parse(args[1]) : 8471;
            using (new FileServer(args[0], t_port, Console.Out))
            {
                Console.WriteLine("Serving " + Path.GetFullPath(args[0]) + " on http://127.0.0.1:" + t_port + "/");
                ManualResetEvent t_stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; t_stop.Set(); };
                t_stop.WaitOne();
            }
            return 0;
        }
    }
}
