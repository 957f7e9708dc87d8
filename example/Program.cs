/*
 * Shows a form whose text box receives console output, then copies standard input to the console
 * line by line from a background thread while Application.Run pumps the UI thread.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Wax9Gui
{
    static class Example
    {
        [STAThread]
        static void Main()
        {
            TextReader input = Console.In;
            var box = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
            var form = new Form { Text = "TextBoxStreamWriter example", Controls = { box } };
            new TextBoxStreamWriter(box).SetConsoleOut();

            // Lines from standard input take the cross-thread path
            form.Shown += (sender, e) => new Thread(() => {
                string line;
                // ReadLine returns null at end of input, which ends the loop; as a background
                // thread it does not keep the process alive once the form closes.
                while ((line = input.ReadLine()) != null) {
                    Console.WriteLine(line);
                }
            }) { IsBackground = true }.Start();
            Application.Run(form);
        }
    }
}
