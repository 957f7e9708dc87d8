/*
 * Drives a TextBoxStreamWriter against a shown text box and counts passed and failed checks. The
 * checks cover ordered appends, a length cap, deferred writes from another thread, and console
 * redirection with echo. It prints a summary to the original standard output and returns the
 * result as the exit code.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Wax9Gui
{
    static class Tests
    {
        /// <summary>
        /// Captured before any Console.SetOut, so failures and the summary still reach the real
        /// console.
        /// </summary>
        static TextWriter stdout = Console.Out;
        static int passed, failed;

        static void Check(string name, bool ok)
        {
            if (ok) passed++;
            else {
                failed++;
                stdout.WriteLine("FAIL: " + name);
            }
        }

        [STAThread]
        static int Main()
        {
            var box = new TextBox { Multiline = true };
            new Form { Controls = { box } }.Show();
            var writer = new TextBoxStreamWriter(box);

            writer.Write("ab");
            writer.Write('c');
            writer.WriteLine("d");
            Check("writes append in order, caret at the end", box.Text == "abcd" + writer.NewLine && box.SelectionStart == box.Text.Length);

            // 10 + 29980 = 29990 characters, and 20 more makes 30010; the expected text keeps the
            // last 30000, so exactly the ten x characters must go.
            box.Text = new string('x', 10) + new string('y', 29980);
            writer.Write(new string('z', 20));
            Check("cap drops the oldest", box.Text == new string('y', 29980) + new string('z', 20));

            box.Text = "";
            var thread = new Thread(() => writer.Write("far"));
            thread.Start();
            thread.Join();
            // Join has returned yet the box is still empty, showing the write was queued for the
            // UI thread instead of applied directly.
            Check("other thread waits for the UI thread", box.Text == "");
            // Pumps messages up to 100 times, 50 ms apart, which is about five seconds before
            // giving up.
            for (int i = 0; i < 100 && box.Text == ""; i++) {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Check("other thread shows once pumped", box.Text == "far");

            box.Text = "";
            var echo = new StringWriter();
            // The echo writer becomes Console.Out before SetConsoleOut, so the check can see
            // output forwarded to the previous writer.
            Console.SetOut(echo);
            writer.SetConsoleOut();
            Console.WriteLine("out");
            Console.Error.Write("err");
            string both = "out" + writer.NewLine + "err";
            Check("console lands in the box and is echoed", box.Text == both && echo.ToString() == both);

            stdout.WriteLine(passed + " passed, " + failed + " failed");
            // Exit code 1 if any check failed.
            return failed == 0 ? 0 : 1;
        }
    }
}
