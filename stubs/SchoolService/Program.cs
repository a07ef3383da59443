// Stand-in for the school's web service, its district directory and the payment gateway: an HTTPS host on
// 127.0.0.1 with a localhost certificate that the current user's .NET root store trusts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace SchoolService
{
    public class Program
    {
        const string Subject = "CN=localhost, O=School service stand-in";
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Main(string[] args)
        {
            int port = 5443;
            string dataFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[++i]);
                }
                else
                {
                    dataFile = args[i];
                }
            }
            if (dataFile == null)
            {
                Console.Error.WriteLine("usage: SchoolService [--port 5443] DATA.json");
                Environment.Exit(2);
            }
            WebApplication app = Start(dataFile, port);
            Console.WriteLine("School service on https://localhost:" + port + " with " + dataFile);
            app.WaitForShutdown();
        }

        /// <summary>
        /// Loads the data file and serves it on https://127.0.0.1:port until the returned application is stopped.
        /// </summary>
        public static WebApplication Start(string dataFile, int port)
        {
            ParentService service = new ParentService(dataFile);
            X509Certificate2 certificate = Certificate();
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, port, listen => listen.UseHttps(certificate)));
            WebApplication app = builder.Build();

            app.MapPost("/ZENRETIX/ZENRETIXMobileParentService.asmx/{method}", async (HttpContext context, string method) =>
            {
                JsonObject reply = service.Call(method, await Form(context.Request), context.Request.Headers["Authorization"]);
                Console.WriteLine(method + " " + reply["statusCode"]);
                return Results.Content(reply.ToJsonString(Json), "application/json");
            });
            app.MapGet("/ZENRETIX/mobileFiles/{id}", (string id) =>
            {
                JsonObject reply = service.FileReply(id);
                Console.WriteLine("mobileFiles/" + id + " " + (reply == null ? "NotFound" : reply["datatype"]));
                return reply == null ? Results.NotFound() : Results.Content(reply.ToJsonString(Json), "application/json");
            });
            app.MapMethods("/api/v1/tokens/jsonp", new[] { "GET", "POST" }, async (HttpContext context) =>
            {
                JsonObject reply = service.Token(await Form(context.Request));
                Console.WriteLine("tokens " + (reply["id"] ?? reply["errors"][0]["code"]));
                return Results.Content(reply.ToJsonString(Json), "application/json", null, reply["id"] == null ? 422 : 200);
            });
            app.Start();
            return app;
        }

        /// <summary>
        /// The query and form values of a request, keys matched without regard to case.
        /// </summary>
        static async Task<Dictionary<string, string>> Form(HttpRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in request.Query)
            {
                form[pair.Key] = pair.Value;
            }
            if (request.HasFormContentType)
            {
                foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in await request.ReadFormAsync())
                {
                    form[pair.Key] = pair.Value;
                }
            }
            return form;
        }

        /// <summary>
        /// The localhost certificate: the one made on an earlier run (kept with its key in the user's My store and
        /// trusted through the user's Root store), or a new self-signed one put in both.
        /// </summary>
        static X509Certificate2 Certificate()
        {
            using X509Store my = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            using X509Store root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            my.Open(OpenFlags.ReadWrite);
            root.Open(OpenFlags.ReadWrite);
            X509Certificate2 certificate = my.Certificates.FirstOrDefault(c => c.Subject == Subject && c.HasPrivateKey && c.NotAfter > DateTime.Now.AddDays(1)
                && root.Certificates.Find(X509FindType.FindByThumbprint, c.Thumbprint, false).Count > 0);
            if (certificate == null)
            {
                using RSA key = RSA.Create(2048);
                CertificateRequest request = new CertificateRequest(Subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                names.AddDnsName("localhost");
                names.AddIpAddress(IPAddress.Loopback);
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(5));
                my.Add(certificate);
                root.Add(X509CertificateLoader.LoadCertificate(certificate.RawData));
            }
            return certificate;
        }
    }
}
