// Stands in for the game's web services: starts the server on 127.0.0.1 (GAME_SERVER_PORT, default 5080, or --urls).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var at = Array.IndexOf(args, "--urls");
            var url = at >= 0 && at + 1 < args.Length
                ? args[at + 1]
                : "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5080");
            var server = GameServer.Start(url);
            // The stand-in's way of "mailing" the recovery code: whoever runs it reads it here.
            server.RecoveryCodeSent += (email, code) => Console.WriteLine("Password recovery code for " + email + ": " + code);
            Console.WriteLine("Game server stand-in listening on " + server.Url + " (data: " + server.DataPath + ")");
            server.WaitForShutdown();
        }
    }

    /// <summary>Starts the stand-in in this process, for the host and the tests.</summary>
    public static class GameServer
    {
        /// <summary>Port 0 binds any free port; the returned server's Url holds the real one.</summary>
        public static RunningServer Start(string url = "http://127.0.0.1:0")
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var data = new ServerData(Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "JSON"));
            IdentityEndpoints.Map(app, data);
            ServiceEndpoints.Map(app, data);
            app.Start();
            return new RunningServer(app, data, app.Urls.First().TrimEnd('/'));
        }
    }

    /// <summary>A started stand-in: its address, its in-memory data as tests and the host need it, and Stop.</summary>
    public sealed class RunningServer
    {
        readonly WebApplication m_App;
        readonly ServerData m_Data;

        internal RunningServer(WebApplication app, ServerData data, string url)
        {
            m_App = app;
            m_Data = data;
            Url = url;
        }

        public string Url { get; }
        public string DataPath => m_Data.DataPath;

        /// <summary>Raised with (email, code) each time a password recovery code is made.</summary>
        public event Action<string, string> RecoveryCodeSent
        {
            add { m_Data.RecoveryCodeSent += value; }
            remove { m_Data.RecoveryCodeSent -= value; }
        }

        /// <summary>The recovery code last sent for this email and not yet used, or null.</summary>
        public string RecoveryCode(string email) => m_Data.RecoveryCode(email);

        /// <summary>Support tickets received, in order.</summary>
        public IReadOnlyList<SupportTicket> Tickets => m_Data.TicketsCopy();

        /// <summary>A user signed up with this email and password, as register makes one; false when the email is taken.</summary>
        public bool AddUser(string email, string password) => m_Data.Register(email, password) != null;

        /// <summary>A Facebook access token that facebook login accepts from now on (one user per token).</summary>
        public void AddFacebookToken(string facebookToken) => m_Data.AddFacebookToken(facebookToken);

        public void AddKidsClubMember(string email) => m_Data.AddKidsClubMember(email);

        public void AddPromoCode(string code) => m_Data.AddPromoCode(code);

        /// <summary>A partner (Dalmenia) member whose profile email/check finds and user/info returns.</summary>
        public void AddDalmeniaMember(string email, string name, string birthday, int gender, string country, string zip)
            => m_Data.AddDalmeniaMember(email, name, birthday, gender, country, zip);

        /// <summary>Rewrites the monthly offer's expiration date file (by default the first day of next month).</summary>
        public void SetOfferExpiration(DateTime date) => m_Data.SetOfferExpiration(date);

        public void Stop()
        {
            m_App.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)m_App).Dispose();
        }

        internal void WaitForShutdown() => m_App.WaitForShutdown();
    }
}
