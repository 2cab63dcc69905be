// Stand-in for the app's server, which is not here: a small HTTP server on 127.0.0.1 that
// answers the buy and save requests that the setup JSON's buyUrl and saveUrl point at
// (http://127.0.0.1:PORT/buy and /save) with NodeJson's JSON, and prints one line for each
// request. A purchase is unpaid: only a test's own call to AcceptPurchases lets it through.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class ModelServer
{
    static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
    readonly HttpListener listener = new HttpListener();
    bool acceptsPurchases;

    public ModelServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        new ModelServer(port).Start();
        Console.WriteLine("ModelServer on http://127.0.0.1:" + port + "/ (buy, save)");
        Thread.Sleep(Timeout.Infinite);
    }

    public void AcceptPurchases()
    {
        acceptsPurchases = true;
    }

    public void Start()
    {
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext());
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        });
    }

    public void Stop()
    {
        listener.Close();
    }

    void Answer(HttpListenerContext context)
    {
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        NameValueCollection fields = HttpUtility.ParseQueryString(body);
        string path = context.Request.Url.AbsolutePath;
        Console.WriteLine("server: " + path + " " + string.Join(" ", fields.AllKeys.Select(k => k + "=" + (k == "image" ? (Decode(fields[k]) ?? new byte[0]).Length + " bytes" : fields[k]))));
        string error;
        if (path.EndsWith("/buy"))
        {
            error = acceptsPurchases ? string.Empty : "not paid";
        }
        else if (path.EndsWith("/save"))
        {
            error = SaveError(fields);
        }
        else
        {
            context.Response.StatusCode = 404;
            context.Response.Close();
            return;
        }
        byte[] answer = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { success = error == string.Empty ? "1" : "0", error_msg = error }));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }

    static string SaveError(NameValueCollection fields)
    {
        string missing = string.Join(", ", new[] { "userid", "main_code", "title" }.Where(k => string.IsNullOrEmpty(fields[k])));
        if (missing != string.Empty) return "missing " + missing;
        byte[] image = Decode(fields["image"]);
        if (image == null || image.Length < 16 || !image.Take(8).SequenceEqual(pngSignature) || Encoding.ASCII.GetString(image, 12, 4) != "IHDR")
            return "image is not a PNG";
        return string.Empty;
    }

    static byte[] Decode(string base64)
    {
        try
        {
            return Convert.FromBase64String(base64 ?? string.Empty);
        }
        catch (FormatException)
        {
            return null;
        }
    }
}
