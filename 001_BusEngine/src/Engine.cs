using System;
using System.Threading.Tasks;
using System.Timers;

namespace BusEngine
{
    /// <summary>
    /// The Engine Class
    /// </summary>
    public partial class Engine : IDisposable
    {
        public delegate void EngineHandler();

        private sealed partial class m
        {
            public void ApplyConsoleCommands()
            {
                dynamic commands;

                // The Count property check accepts only collection-like values, so a scalar
                // setting is skipped instead of failing in the loop.
                if (setting.TryGetValue("console_commands", out commands) && commands.GetType().GetProperty("Count") != null)
                {
                    foreach (dynamic command in commands)
                    {
                        if (command != null)
                        {
                            ((dynamic)settingDefault["console_commands"])[command.Name.ToString()] = command.Value.ToString();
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
                            ((dynamic)settingDefault["console_variables"])[variable.Name.ToString()] = variable.Value.ToString();
                        }
                    }
                }
            }

            public void DisposeTasks(Task[] wordCountTasks)
            {
                foreach (Task task in wordCountTasks)
                {
                    task.Dispose();
                }

                // Clearing drops the references to the disposed tasks so the array no longer keeps
                // them reachable.
                Array.Clear(wordCountTasks, 0, wordCountTasks.Length);

                foreach (Task task in tasks)
                {
                    task.Dispose();
                }

                Array.Clear(tasks, 0, tasks.Length);
                // Nulling the field means a later call would fail when it enumerates tasks.
                tasks = null;
            }
        }

        private static void DoProcessing(object o, ElapsedEventArgs e)
        {
            if (IsShutdown)
            {
                // Unhooking and disposing the timer once shutdown is seen stops further ticks, but
                // this tick still finishes its collection.
                Timer.Elapsed -= DoProcessing;
                Timer.Dispose();
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The second collection reclaims objects whose finalizers just ran; a single pass
            // would leave them alive until the next tick.
            GC.Collect();
        }
    }
}
