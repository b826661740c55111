// Replacement for the mobile sync server, with a plain stand-in for its sign-in service (any
// non-empty user name and password get a token). It keeps the uploaded Data.xml of each user in
// memory. Start: mono SyncServer.exe http://127.0.0.1:8085/ [--disabled "message"]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace SyncServer
{
    internal static class Program
    {
        private const string TokenPrefix = "SAML access_token=";

        private static readonly Dictionary<string, string> UserOfToken = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> DataOfUser = new Dictionary<string, string>();
        private static string disabledMessage;

        private static void Main(string[] args)
        {
            if (args.Length > 2 && args[1] == "--disabled")
            {
                disabledMessage = args[2];
            }
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Sync server at " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private static void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (path == "/logon")
            {
                LogOn(request, response);
                return;
            }
            string user;
            string authorization = request.Headers["Authorization"] ?? "";
            if (!authorization.StartsWith(TokenPrefix) || !UserOfToken.TryGetValue(authorization.Substring(TokenPrefix.Length), out user))
            {
                response.StatusCode = 401;
                return;
            }
            switch (request.HttpMethod + " " + path)
            {
                case "GET /time":
                    Write(response, Encoding.UTF8.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()));
                    break;
                case "GET /app/garmevosyncstatus":
                    Write(response, Encoding.UTF8.GetBytes(disabledMessage == null
                        ? "<GarmevoSyncStatus><IsEnabled>true</IsEnabled></GarmevoSyncStatus>"
                        : "<GarmevoSyncStatus><IsEnabled>false</IsEnabled><Message>" + SecurityElement.Escape(disabledMessage) + "</Message></GarmevoSyncStatus>"));
                    break;
                case "POST /import":
                    DataOfUser[user] = Unzip(request.InputStream);
                    Write(response, Zip(DataOfUser[user]));
                    break;
                case "GET /export":
                    if (DataOfUser.ContainsKey(user))
                    {
                        Write(response, Zip(DataOfUser[user]));
                    }
                    else
                    {
                        response.StatusCode = 404;
                    }
                    break;
                default:
                    response.StatusCode = 404;
                    break;
            }
        }

        /// <summary>Basic credentials with a user name and a password get a new token.</summary>
        private static void LogOn(HttpListenerRequest request, HttpListenerResponse response)
        {
            string authorization = request.Headers["Authorization"] ?? "";
            string[] credentials = authorization.StartsWith("Basic ")
                ? Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2)
                : new string[0];
            if (credentials.Length != 2 || credentials[0].Length == 0 || credentials[1].Length == 0)
            {
                response.StatusCode = 401;
                response.AddHeader("WWW-Authenticate", "Basic realm=\"sync\"");
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            UserOfToken[token] = credentials[0];
            Write(response, Encoding.UTF8.GetBytes(token));
        }

        private static void Write(HttpListenerResponse response, byte[] body)
        {
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        private static string Unzip(Stream body)
        {
            using (var zip = new ZipInputStream(body))
            {
                ZipEntry entry;
                while ((entry = zip.GetNextEntry()) != null)
                {
                    if (string.Equals(entry.Name, "Data.xml", StringComparison.OrdinalIgnoreCase))
                    {
                        return new StreamReader(zip).ReadToEnd();
                    }
                }
            }
            throw new InvalidDataException("The upload holds no Data.xml");
        }

        private static byte[] Zip(string xml)
        {
            var zipped = new MemoryStream();
            using (var zip = new ZipOutputStream(zipped))
            {
                byte[] data = Encoding.UTF8.GetBytes(xml);
                zip.PutNextEntry(new ZipEntry("Data.xml") { Size = data.Length });
                zip.Write(data, 0, data.Length);
            }
            return zipped.ToArray();
        }
    }
}
