using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.Profile;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorvolin.RapidConfiguration.Tests
{
    /// <summary>
    /// Shared helpers: a scratch folder, private members by name, and the items of a profile.
    /// </summary>
    internal static class TestSupport
    {
        internal static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "parc-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)Members(owner).OfType<FieldInfo>().First(f => f.Name == name).GetValue(owner);
        }

        internal static void SetField(object owner, string name, object value)
        {
            Members(owner).OfType<FieldInfo>().First(f => f.Name == name).SetValue(owner, value);
        }

        internal static object Call(object owner, string name, params object[] args)
        {
            return Members(owner).OfType<MethodInfo>().First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(owner, args);
        }

        /// <summary>
        /// The instance members of the object's class and of its base classes, private ones too.
        /// </summary>
        private static IEnumerable<MemberInfo> Members(object owner)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    yield return member;
                }
            }
        }

        /// <summary>
        /// Runs the action on the next modal dialog (a message box or one of the program's forms)
        /// once it is up, within ten seconds; the test then goes on when the dialog has closed.
        /// </summary>
        internal static void OnNextDialog(Action<Form> action)
        {
            var timer = new Timer { Interval = 100 };
            int ticks = 0;
            timer.Tick += (sender, e) =>
            {
                Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (++ticks == 100)
                {
                    timer.Dispose();
                }
                else if (dialog != null)
                {
                    timer.Dispose();
                    action(dialog);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Clicks the next dialog's button whose text, without its mnemonic, is the one given.
        /// </summary>
        internal static void Answer(string button, Action<Form> before = null)
        {
            OnNextDialog(dialog =>
            {
                before?.Invoke(dialog);
                All<Button>(dialog).First(b => b.Text.Replace("&", "") == button).PerformClick();
            });
        }

        /// <summary>
        /// Picks the file in the next open or save file dialog: its name typed in, then the
        /// dialog's Open or Save button.
        /// </summary>
        internal static void ChooseFile(string path, Action<Form> before = null)
        {
            OnNextDialog(dialog =>
            {
                before?.Invoke(dialog);
                All<ComboBox>(dialog).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                All<Button>(dialog).First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
            });
        }

        /// <summary>
        /// Pumps messages until the condition holds, for at most ten seconds.
        /// </summary>
        internal static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
        }

        internal static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (T found in All<T>(child))
                {
                    yield return found;
                }
            }
        }

        internal static DataTable Table(ProfileData profile, string name)
        {
            return profile.DataTables.First(t => t.SchemeData.Name == name);
        }

        /// <summary>
        /// Every item of the profile keyed by table, group, sub-group and item name.
        /// </summary>
        internal static Dictionary<string, DataItem> Items(ProfileData profile)
        {
            var items = new Dictionary<string, DataItem>();
            foreach (DataTable table in profile.DataTables)
            {
                for (int g = 0; g < table.DataGroups.Count; g++)
                {
                    DataGroup group = table.DataGroups[g];
                    foreach (DataItem item in group.DataItems)
                    {
                        items[table.SchemeData.Name + "/" + g + "/" + item.SchemeData.Name] = item;
                    }
                    for (int s = 0; s < group.SubGroups.Count; s++)
                    {
                        foreach (DataItem item in group.SubGroups[s].DataItems)
                        {
                            items[table.SchemeData.Name + "/" + g + "." + s + "/" + item.SchemeData.Name] = item;
                        }
                    }
                }
            }
            return items;
        }

        internal static DataItem Item(ProfileData profile, string name, int subGroup = -1)
        {
            return Items(profile).Where(p => p.Key.EndsWith("/" + name) && (subGroup < 0 || p.Key.Contains("." + subGroup + "/")))
                .Select(p => p.Value).First();
        }
    }
}
