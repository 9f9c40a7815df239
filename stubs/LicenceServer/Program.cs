// Stands in for the licensing server that LicenceApiCommunicator talks to (licensing/rest/v1/).
// It listens on 127.0.0.1 at the given port and answers every POST under /licensing/rest/v1/ with
// a refusal in the server's error form; it never validates, activates or revokes anything.
using System;
using System.Net;
using System.Text;
using System.Threading;

public static class LicenceServer
{
    const string REFUSAL = "{\"error\":{\"code\":\"licence.refused\",\"message\":\"This server stands in for the licensing server and validates no licence.\"}}";

    /// <summary>
    /// Starts listening and answering in the background; the listener's Stop or Close ends it.
    /// </summary>
    public static HttpListener Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/licensing/rest/v1/");
        listener.Start();
        Serve(listener);
        return listener;
    }

    static async void Serve(HttpListener listener)
    {
        while (listener.IsListening)
        {
            try
            {
                var context = await listener.GetContextAsync();
                var response = context.Response;
                if (context.Request.HttpMethod == "POST")
                {
                    var body = Encoding.UTF8.GetBytes(REFUSAL);
                    response.StatusCode = 403;
                    response.ContentType = "application/json";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    response.StatusCode = 405;
                }
                response.Close();
            }
            catch (Exception)
            {
                // Stopped, or the client went away before its answer.
            }
        }
    }

    static void Main(string[] args)
    {
        if (args.Length != 1 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: LicenceServer <port>");
            return;
        }
        Start(port);
        Console.WriteLine($"Licence server stand-in refusing every request at http://127.0.0.1:{port}/licensing/rest/v1/");
        Thread.Sleep(Timeout.Infinite);
    }
}
