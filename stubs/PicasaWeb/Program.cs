// Stand-in for Google's Picasa Web Albums data API, which is shut down. It serves the albums of
// a folder (<user id>/<album id>/<photo files>) as a GData photo feed and their photos, and is
// reached as an HTTP proxy on 127.0.0.1: "CONNECT picasaweb.google.com:443" is answered with TLS
// under a certificate of its own, and a plain "GET http://host/path" is served directly.
// Usage: mono PicasaWeb.exe <albums folder> [port, default 8080]
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace PicasaWeb
{
    static class Program
    {
        static readonly Dictionary<string, ImageFormat> Types = new Dictionary<string, ImageFormat> {
            { "jpeg", ImageFormat.Jpeg }, { "png", ImageFormat.Png }, { "gif", ImageFormat.Gif } };
        static string root;
        static X509Certificate2 certificate;

        static void Main(string[] args)
        {
            root = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            certificate = LoadCertificate();
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("PicasaWeb stand-in: proxy on 127.0.0.1:" + port + ", albums in " + root);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Handle(client)).Start();
            }
        }

        // The certificate for picasaweb.google.com is kept for the current user, made with openssl when
        // it is missing, and trusted by Mono for the current user at each start.
        static X509Certificate2 LoadCertificate()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PicasaWeb");
            string pfx = Path.Combine(dir, "picasaweb.pfx"), pem = Path.Combine(dir, "picasaweb.pem");
            if (!File.Exists(pfx))
            {
                string key = Path.Combine(dir, "picasaweb.key");
                Directory.CreateDirectory(dir);
                Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=picasaweb.google.com"
                    + " -addext subjectAltName=DNS:picasaweb.google.com -keyout \"" + key + "\" -out \"" + pem + "\"");
                Run("openssl", "pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -passout pass:picasa"
                    + " -inkey \"" + key + "\" -in \"" + pem + "\" -out \"" + pfx + "\"");
            }
            Run("cert-sync", "--quiet --user \"" + pem + "\"");
            return new X509Certificate2(pfx, "picasa");
        }

        static void Run(string file, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments) { UseShellExecute = false };
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new Exception(file + " failed: " + arguments);
            }
        }

        static void Handle(TcpClient client)
        {
            try
            {
                using (client)
                {
                    Stream stream = client.GetStream();
                    string[] request = ReadRequestLine(stream);
                    string host = "";
                    if (request[0] == "CONNECT")
                    {
                        host = "https://" + request[1].Split(':')[0];
                        Send(stream, "200 Connection established", null, null);
                        SslStream tls = new SslStream(stream);
                        tls.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                        stream = tls;
                        request = ReadRequestLine(stream);
                    }
                    Serve(stream, new Uri(new Uri(host == "" ? "http://localhost" : host), request[1]));
                    stream.Flush();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }

        // Reads a request's head and returns the words of its first line.
        static string[] ReadRequestLine(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new EndOfStreamException("connection closed");
                head.Append((char)b);
            }
            return head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
        }

        static void Send(Stream stream, string status, string contentType, byte[] body)
        {
            string head = "HTTP/1.1 " + status + "\r\n";
            if (body != null)
                head += "Content-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(head + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
            if (body != null)
                stream.Write(body, 0, body.Length);
        }

        static void Serve(Stream stream, Uri uri)
        {
            Match feed = Regex.Match(uri.AbsolutePath, "^/data/feed/api/user/([^/]+)/albumid/([^/]+)$");
            Match photo = Regex.Match(uri.AbsolutePath, "^/photo/([^/]+)/([^/]+)/(d|s144)/([^/]+)$");
            string file = photo.Success ? Path.Combine(root, photo.Groups[1].Value, photo.Groups[2].Value,
                                                       Uri.UnescapeDataString(photo.Groups[4].Value)) : "";
            if (feed.Success && Directory.Exists(Path.Combine(root, feed.Groups[1].Value, feed.Groups[2].Value)))
            {
                Dictionary<string, string> query = uri.Query.TrimStart('?').Split('&').Select(p => p.Split('='))
                    .GroupBy(p => p[0]).ToDictionary(g => g.Key, g => Uri.UnescapeDataString(g.First().Last()));
                Send(stream, "200 OK", "application/atom+xml; charset=utf-8",
                     Encoding.UTF8.GetBytes(Feed(uri, feed.Groups[1].Value, feed.Groups[2].Value, query)));
            }
            else if (File.Exists(file))
            {
                string type = TypeOf(file);
                byte[] body = File.ReadAllBytes(file);
                if (photo.Groups[3].Value == "s144")
                {
                    using (Image image = Image.FromFile(file))
                    {
                        double scale = 144.0 / Math.Max(image.Width, image.Height);
                        using (Bitmap scaled = new Bitmap(image, Math.Max(1, (int)Math.Round(image.Width * scale)),
                                                          Math.Max(1, (int)Math.Round(image.Height * scale))))
                        using (MemoryStream buffer = new MemoryStream())
                        {
                            scaled.Save(buffer, Types[type]);
                            body = buffer.ToArray();
                        }
                    }
                }
                Send(stream, "200 OK", "image/" + type, body);
            }
            else
            {
                Send(stream, "404 Not Found", "text/plain", Encoding.ASCII.GetBytes("not found"));
            }
        }

        static string TypeOf(string file)
        {
            string extension = Path.GetExtension(file).TrimStart('.').ToLowerInvariant();
            return extension == "jpg" ? "jpeg" : extension;
        }

        // The album's photos in file-name order, from start-index (counted from 1) on, at most max-results.
        static string Feed(Uri uri, string user, string album, Dictionary<string, string> query)
        {
            XNamespace atom = "http://www.w3.org/2005/Atom";
            string dir = Path.Combine(root, user, album);
            string authorFile = Path.Combine(root, user, "author.txt");
            string author = File.Exists(authorFile) ? File.ReadAllText(authorFile).Trim() : user;
            IEnumerable<string> photos = Directory.GetFiles(dir).Where(f => Types.ContainsKey(TypeOf(f)))
                .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal);
            string value;
            int start = query.TryGetValue("start-index", out value) ? int.Parse(value) : 1;
            photos = photos.Skip(start - 1);
            if (query.TryGetValue("max-results", out value))
                photos = photos.Take(int.Parse(value));
            // The feed holds only Atom elements, while the real service's photo feeds also carried
            // gphoto, media and openSearch elements, such as each photo's id and the album's total
            // count.
            XElement xml = new XElement(atom + "feed",
                new XElement(atom + "id", uri.GetLeftPart(UriPartial.Path)),
                new XElement(atom + "title", album),
                new XElement(atom + "updated", Stamp(Directory.GetLastWriteTimeUtc(dir))),
                new XElement(atom + "author", new XElement(atom + "name", author)));
            foreach (string file in photos)
            {
                string name = Path.GetFileName(file), caption = file + ".txt";
                xml.Add(new XElement(atom + "entry",
                    new XElement(atom + "id", uri.GetLeftPart(UriPartial.Path) + "/photoid/" + Uri.EscapeDataString(name)),
                    new XElement(atom + "published", Stamp(File.GetLastWriteTimeUtc(file))),
                    new XElement(atom + "updated", Stamp(File.GetLastWriteTimeUtc(file))),
                    new XElement(atom + "title", name),
                    new XElement(atom + "summary", File.Exists(caption) ? File.ReadAllText(caption) : ""),
                    new XElement(atom + "content", new XAttribute("type", "image/" + TypeOf(file)),
                        new XAttribute("src", "http://picasaweb.google.com/photo/" + user + "/" + album + "/d/" + Uri.EscapeDataString(name)))));
            }
            return xml.ToString();
        }

        static string Stamp(DateTime utc)
        {
            return utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
        }
    }
}
