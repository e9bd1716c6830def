// Does the host's part of starting the app, as a phone would and no more: reads the manifest,
// creates the application, starts the launcher activity and runs the main looper. Everything
// after that is the app's own code.
using System;
using System.IO;
using System.Threading;
using Android;

var manifest = args.Length > 0 ? args[0] : FindManifest();
if (manifest == null)
{
    Console.Error.WriteLine("usage: AndroidHost [path/to/AndroidManifest.xml]");
    return 2;
}

AndroidHost.ManifestPath = Path.GetFullPath(manifest);
// On a phone the app's documents folder (its SQLite database) lies inside the app's own data folder.
Directory.CreateDirectory(Path.Combine(AndroidHost.DataDirectory, "Documents"));
Environment.SetEnvironmentVariable("HOME", AndroidHost.DataDirectory);
Console.WriteLine($"manifest: {AndroidHost.ManifestPath}; data: {AndroidHost.DataDirectory}");

using var stop = new CancellationTokenSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Cancel(); };

AndroidHost.StartApplication();
AndroidHost.StartLauncherActivity();
// The app has finished when its last activity is gone.
using var watch = new Timer(_ => { if (AndroidHost.Activities.Count == 0) stop.Cancel(); }, null, 2000, 500);
AndroidHost.RunMainLoop(stop.Token);
AndroidHost.Shutdown();
return 0;

static string FindManifest()
{
    foreach (var start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
    {
        for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
        {
            var path = Path.Combine(dir.FullName, "MeltaVo.Droid", "AndroidManifest.xml");
            if (File.Exists(path))
                return path;
        }
    }
    return null;
}
