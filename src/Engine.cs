/*
 * Reads a JSON settings file and copies its console commands and console variables into two
 * string-to-string tables. Two tasks do the copying in parallel, and the constructor blocks until
 * both finish. It then starts a one-second repeating timer whose handler forces a full garbage
 * collection on each tick. Dispose only sets the static shutdown flag; the next tick unhooks and
 * disposes the timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using Newtonsoft.Json;

namespace BusEngine
{
    /// <summary>
    /// The Engine Class
    /// </summary>
    public partial class Engine : IDisposable
    {
        public delegate void EngineHandler();

        public static bool IsShutdown { get; private set; }

        /// <summary>
        /// Static, so constructing a second Engine overwrites this reference and the first timer
        /// keeps running unreferenced here.
        /// </summary>
        private static Timer Timer;

        public readonly Dictionary<string, dynamic> Setting;

        public Engine(string settingFile)
        {
            ConsoleSettings settings = new ConsoleSettings();
            settings.setting = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(File.ReadAllText(settingFile));
            settings.tasks = new Task[] { Task.Factory.StartNew(settings.ApplyConsoleCommands), Task.Factory.StartNew(settings.ApplyConsoleVariables) };
            // Waiting here guarantees Setting is fully filled before the constructor returns;
            // DisposeTasks runs only after both copy tasks complete.
            Task.Factory.ContinueWhenAll(settings.tasks, settings.DisposeTasks).Wait();
            Setting = settings.settingDefault;

            IsShutdown = false;
            Timer = new Timer(1000);
            Timer.AutoReset = true;
            Timer.Elapsed += DoProcessing;
            Timer.Start();
        }

        public void Dispose()
        {
            IsShutdown = true;
        }

        private sealed partial class ConsoleSettings
        {
            public Dictionary<string, dynamic> setting;

            /// <summary>
            /// Both tables start empty and become the engine's Setting, so an absent section in the
            /// file leaves an empty table rather than a missing key.
            /// </summary>
            public Dictionary<string, dynamic> settingDefault = new Dictionary<string, dynamic>
            {
                { "console_commands", new Dictionary<string, string>() },
                { "console_variables", new Dictionary<string, string>() }
            };

            public Task[] tasks;

            public void ApplyConsoleCommands()
            {
                dynamic commands;

                // The Count check skips a section that is a single value rather than a collection,
                // so foreach never runs over it.
                if (setting.TryGetValue("console_commands", out commands) && commands.GetType().GetProperty("Count") != null)
                {
                    foreach (dynamic command in commands)
                    {
                        if (command != null)
                        {
                            // Later entries with the same name overwrite earlier ones, and values
                            // are stored as text, e.g. {"console_commands": {"a": 1}} gives "a" ->
                            // "1".
                            settingDefault["console_commands"][command.Name.ToString()] = command.Value.ToString();
                        }
                    }
                }
            }

            public void ApplyConsoleVariables()
            {
                dynamic variables;

                if (setting.TryGetValue("console_variables", out variables) && variables.GetType().GetProperty("Count") != null)
                {
                    foreach (dynamic variable in variables)
                    {
                        if (variable != null)
                        {
                            settingDefault["console_variables"][variable.Name.ToString()] = variable.Value.ToString();
                        }
                    }
                }
            }

            public void DisposeTasks(Task[] finishedTasks)
            {
                foreach (Task task in finishedTasks)
                {
                    task.Dispose();
                }

                Array.Clear(finishedTasks, 0, finishedTasks.Length);

                foreach (Task task in tasks)
                {
                    task.Dispose();
                }

                Array.Clear(tasks, 0, tasks.Length);
                tasks = null;
            }
        }

        private static void DoProcessing(object o, ElapsedEventArgs e)
        {
            // The flag is only checked on a tick, so the timer outlives Dispose by up to one
            // second, and that final tick still collects.
            if (IsShutdown)
            {
                Timer.Elapsed -= DoProcessing;
                Timer.Dispose();
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
