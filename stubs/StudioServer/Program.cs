// Stand-in for the studio's web server (www.studio.example/mc/): its clock and the players' cloud backups. Not the real server.
using System.Collections.Concurrent;
using System.Globalization;

namespace StudioServer
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Builds the server; it listens where --urls says, else on http://127.0.0.1:5080.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }

            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

            WebApplication app = builder.Build();

            // Each player's backup as the cloudRestore.php reply: marbles, best score and PRO flag, one a line.
            ConcurrentDictionary<string, string> backups = new ConcurrentDictionary<string, string>();

            // year-month-day-hour-minute-second, the six numbers DailyPrizeManager splits
            app.MapGet("/mc/currentDate.php", () => DateTime.Now.ToString("yyyy-M-d-H-m-s", CultureInfo.InvariantCulture));

            // cloudBackup.php?user=..&marbles=..&best=..&pro=.. keeps that player's backup. The PRO flag it is sent is not
            // kept: a purchase is only the store's to confirm, so the stand-in never vouches for one.
            app.MapGet("/mc/cloudBackup.php", (string user, string marbles, int? best) =>
            {
                if (string.IsNullOrEmpty(user))
                {
                    return Results.BadRequest();
                }

                backups[user] = (marbles ?? "") + "\n" + (best ?? 0) + "\n0";
                return Results.Text("OK");
            });

            // cloudRestore.php?user=.. answers that player's backup, or nothing when there is none
            app.MapGet("/mc/cloudRestore.php", (string user) =>
            {
                string backup;
                if (string.IsNullOrEmpty(user) || !backups.TryGetValue(user, out backup))
                {
                    return "";
                }

                return backup;
            });

            return app;
        }
    }
}
