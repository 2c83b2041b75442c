/*
 * Starts a server process for tests that make network calls and points the game at it through an
 * environment variable for as long as the object lives. On first use the project is built with
 * dotnet build. The constructor then takes a free loopback port, launches the built dll with that
 * port and a new temporary data folder, and blocks until the process prints its listening line,
 * which gives it the URL. Dispose kills the process and restores the variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The server stand-in (stubs/GameServer, built once a run) in its own process on a free loopback
/// port with its own data folder; the game is pointed at it through GAME_SERVER_URL.
/// </summary>
internal sealed class TestServer : IDisposable
{
    private const string UrlVariable = "GAME_SERVER_URL";
    /// <summary>
    /// Lazy builds the project once per process, and every later instance reuses the same dll path.
    /// </summary>
    private static readonly Lazy<string> Dll = new Lazy<string>(Build);

    /// <summary>
    /// The variable's value from before this instance, possibly null, which Dispose restores.
    /// </summary>
    private readonly string _oldUrl = Environment.GetEnvironmentVariable(UrlVariable);
    private readonly Process _process;

    public TestServer()
    {
        DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        // Binding port 0 lets the operating system pick a free port. The listener is stopped right
        // away so the server can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var listening = new TaskCompletionSource<string>();
        _process = new Process { StartInfo = Info("dotnet", $"\"{Dll.Value}\" --port {port} --data \"{DataDir}\"") };
        _process.OutputDataReceived += (s, e) =>
        {
            // In "GameServer listening on <url>" the fourth space-separated word is the URL.
            // TrySetResult ignores any later matching line.
            if (e.Data != null && e.Data.StartsWith("GameServer listening on "))
                listening.TrySetResult(e.Data.Split(' ')[3]);
        };
        _process.Start();
        _process.BeginOutputReadLine();
        if (!listening.Task.Wait(TimeSpan.FromSeconds(30)))
            throw new InvalidOperationException("GameServer did not start");
        Url = listening.Task.Result;
        Environment.SetEnvironmentVariable(UrlVariable, Url);
    }

    public string Url { get; }

    public string DataDir { get; }

    /// <summary>Server down: the game's setting still points at it.</summary>
    public void Stop()
    {
        if (!_process.HasExited)
        {
            _process.Kill(true);
            _process.WaitForExit();
        }
    }

    public void Dispose()
    {
        Stop();
        Environment.SetEnvironmentVariable(UrlVariable, _oldUrl);
    }

    /// <summary>Steps frames, sleeping a little between them as the requests run in real time.</summary>
    public static bool Until(Func<bool> condition, double seconds = 20)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.UtcNow > end)
                return false;
            EngineLoop.Step();
            Thread.Sleep(5);
        }
        return true;
    }

    private static string Build()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "GameServer.csproj")))
            dir = dir.Parent;
        string output = Path.Combine(AppContext.BaseDirectory, "GameServer");
        string project = Path.Combine(dir.FullName, "stubs", "GameServer", "GameServer.csproj");
        using (var build = Process.Start(Info("dotnet", $"build \"{project}\" -o \"{output}\" -nologo -v q")))
        {
            // Output is read to the end before WaitForExit, so a full redirected pipe cannot stall
            // the build.
            string log = build.StandardOutput.ReadToEnd();
            build.WaitForExit();
            if (build.ExitCode != 0)
                throw new InvalidOperationException("GameServer build failed:\n" + log);
        }
        return Path.Combine(output, "GameServer.dll");
    }

    private static ProcessStartInfo Info(string file, string args)
    {
        return new ProcessStartInfo(file, args) { RedirectStandardOutput = true, UseShellExecute = false };
    }
}
