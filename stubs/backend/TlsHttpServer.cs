// Part of the stand-in backend (see Backend.cs): a minimal HTTPS/1.1 server on 127.0.0.1 that
// answers one request per connection through a handler.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace StandInBackend
{
    public class HttpRequest
    {
        public string Method;
        public string Path;
        public NameValueCollection Query;
        public NameValueCollection Form;
        public IPAddress RemoteAddress;
    }

    public class HttpResponse
    {
        public int Status;
        public string ContentType;
        public byte[] Body;

        public HttpResponse(int status, string contentType, byte[] body)
        {
            Status = status;
            ContentType = contentType;
            Body = body;
        }

        public HttpResponse(int status, string contentType, string text) : this(status, contentType, Encoding.UTF8.GetBytes(text))
        {
        }
    }

    public class TlsHttpServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly X509Certificate2 _certificate;
        private readonly Func<HttpRequest, HttpResponse> _handler;

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>
        /// Listens on 127.0.0.1 at the port (0 takes any free port) with the certificate beside
        /// this assembly.
        /// </summary>
        public TlsHttpServer(int port, Func<HttpRequest, HttpResponse> handler)
        {
            _certificate = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backend.pfx"), "");
            _handler = handler;
            _listener = new TcpListener(IPAddress.Loopback, port);
            // A restart takes the same port again while closed connections still linger on it.
            _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _listener.Start();
            Task.Run(AcceptAsync);
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception exception) when (exception is ObjectDisposedException || exception is SocketException)
                {
                    return;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = new SslStream(client.GetStream()))
            {
                try
                {
                    stream.AuthenticateAsServer(_certificate);
                    var response = _handler(RequestRead(stream, ((IPEndPoint)client.Client.RemoteEndPoint).Address));
                    // The reason phrase is the enum member's name, such as BadRequest for 400 or
                    // NotFound for 404, not the standard "Bad Request" or "Not Found"; a status
                    // with no member in HttpStatusCode shows as its bare number.
                    var head = $"HTTP/1.1 {response.Status} {(HttpStatusCode)response.Status}\r\nContent-Type: {response.ContentType}\r\n" +
                               $"Content-Length: {response.Body.Length}\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(head), 0, head.Length);
                    stream.Write(response.Body, 0, response.Body.Length);
                }
                catch (Exception exception) when (exception is IOException || exception is System.Security.Authentication.AuthenticationException)
                {
                    // The client went away or did not complete the handshake.
                }
            }
        }

        private static HttpRequest RequestRead(Stream stream, IPAddress remoteAddress)
        {
            var requestLine = LineRead(stream).Split(' ');
            var contentLength = 0;
            string header;
            // Only Content-Length is taken from the headers, so a body sent with chunked transfer
            // coding is read as empty, while an HTTP/1.1 server must accept chunked bodies.
            while ((header = LineRead(stream)) != "")
            {
                if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    contentLength = int.Parse(header.Substring("Content-Length:".Length).Trim());
            }

            var body = new byte[contentLength];
            for (var read = 0; read < contentLength;)
                read += stream.Read(body, read, contentLength - read);

            var target = requestLine[1].Split(new[] { '?' }, 2);
            return new HttpRequest
            {
                Method = requestLine[0],
                Path = target[0],
                Query = HttpUtility.ParseQueryString(target.Length > 1 ? target[1] : ""),
                Form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)),
                RemoteAddress = remoteAddress
            };
        }

        private static string LineRead(Stream stream)
        {
            var line = new StringBuilder();
            int character;
            while ((character = stream.ReadByte()) != '\n')
            {
                if (character < 0)
                    throw new IOException("The connection closed inside the request.");
                if (character != '\r')
                    line.Append((char)character);
            }

            return line.ToString();
        }
    }
}
