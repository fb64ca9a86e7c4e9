/*
 * Base class for the game tests. Each test sends standard error into Log, launches the game on its
 * own temporary prefs file through Commands, and drives it with typed command lines. Any output
 * containing "error:" fails the test. Dispose puts the old error writer back and deletes the prefs
 * file. Parallel runs are turned off because Console.SetError affects the whole process.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using PrireRel.Account;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts the game as the host does: fresh PlayerPrefs, the loader scene, typed commands.
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates a fresh empty file, so no stored value carries over from one
        /// test to the next.
        /// </summary>
        readonly string _prefs = Path.GetTempFileName();
        readonly TextWriter _stderr = Console.Error;
        protected readonly StringWriter Log = new StringWriter();
        protected Commands Player = new Commands();

        protected GameTest()
        {
            Console.SetError(Log);
        }

        public void Dispose()
        {
            Console.SetError(_stderr);
            File.Delete(_prefs);
        }

        protected void Launch()
        {
            // Every launch in a test reuses this same prefs path, so a relaunch sees whatever was
            // stored before it.
            Commands.Launch(_prefs, 1);
            Player = new Commands();
        }

        // Launch and give consent: the game scene's main menu.
        protected void LaunchToMenu()
        {
            Launch();
            Do("tap AcceptButton", "wait 1");
        }

        protected string Do(params string[] lines)
        {
            // The lines run in order and their outputs are joined. One "error:" anywhere fails the
            // call, so a test that expects an error calls Player.Execute directly.
            string output = string.Concat(lines.Select(line => Player.Execute(line)));
            Assert.DoesNotContain("error:", output);
            return output;
        }

        protected string Screen()
        {
            return Do("screen");
        }

        protected static PlayerAccount Account
        {
            // Read on each access, so it reflects whatever the latest launch loaded.
            get { return PlayerAccount.GetInstance; }
        }
    }
}
