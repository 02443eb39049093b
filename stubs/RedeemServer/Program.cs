// Stand-in for the redeem-code server: a small HTTP server on 127.0.0.1 answering RedeemCodeScript's POST
// {deviceId, bundleId, channel, code} with {message, code: 200, data}: data 0 for a valid unused code (which is then
// marked used), 1 for an unknown code, 2 for a used one. The codes live in a text file, one per line; a used code
// has " used" after it. Start: RedeemServer CODES_FILE PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

namespace RedeemServer
{
    public sealed class Server
    {
        readonly string m_File;
        readonly HttpListener m_Listener = new HttpListener();

        public Server(string codesFile, int port)
        {
            m_File = codesFile;
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[1], out int port))
            {
                Console.Error.WriteLine("usage: RedeemServer CODES_FILE PORT");
                Environment.Exit(2);
                return;
            }
            var server = new Server(args[0], port);
            server.Start();
            Console.WriteLine("redeem server on http://127.0.0.1:" + port + "/ with the codes of " + args[0]);
            server.Serve();
        }

        public void Start() => m_Listener.Start();

        public void Stop() => m_Listener.Close();

        /// <summary>Answers requests one at a time until stopped.</summary>
        public void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_Listener.GetContext(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            int status = 200, data = 1;
            string message = "ok";
            try
            {
                using var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
                string code = JsonDocument.Parse(reader.ReadToEnd()).RootElement.GetProperty("code").GetString() ?? "";
                data = Redeem(code.Trim());
                Console.WriteLine("redeem " + code + " -> " + data);
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
            {
                status = 400;
                message = "bad request";
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { message, code = status, data }));
            context.Response.ContentType = "application/json;charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>0: valid and unused, now marked used in the file; 1: unknown; 2: used before.</summary>
        int Redeem(string code)
        {
            string[] lines = File.ReadAllLines(m_File);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] parts = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0] != code) continue;
                if (parts.Length > 1 && parts[1] == "used") return 2;
                lines[i] = code + " used";
                File.WriteAllLines(m_File, lines);
                return 0;
            }
            return 1;
        }
    }
}
