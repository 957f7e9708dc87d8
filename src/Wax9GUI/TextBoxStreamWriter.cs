using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Wax9Gui
{
    public class TextBoxStreamWriter : TextWriter
    {
        TextBox textBox = null;
        TextWriter oldOut;
        int maxLength = 30 * 1000;

        public TextBoxStreamWriter(TextBox textBox)
        {
            this.textBox = textBox;
        }

        public void SetConsoleOut()
        {
            // Keeping the previous writer lets output still reach the original console alongside
            // the TextBox.
            oldOut = Console.Out;
            Console.SetOut(this);
            Console.SetError(this);
        }

        public override void Write(char value)
        {
            // Each char becomes its own full write and UI update.
            Write(value.ToString());
        }

        public override void Write(String message) {
            if (textBox.InvokeRequired) {
                // Calls from other threads are queued to the UI thread without waiting, so the
                // caller never blocks on the form.
                textBox.BeginInvoke(new OutputDelegate(Write), message);
            }
            else {
                // Automatically scroll the TextBox only if the caret is at the end
                // This gives other functionality of TextBox a chance. If selection length is not 0, the user want to select something
                // Also cursor SelectionStart property means caret position
                bool autoScroll = textBox.SelectionStart == textBox.Text.Length && textBox.SelectionLength == 0;

                if (oldOut != null) {
                    oldOut.Write(message);
                }

                // We reached max: Remove just enough from the start to stay within the limit
                if (textBox.Text.Length + message.Length > maxLength) {
                    // 29,990 chars shown plus a 50-char message removes the first 40, leaving
                    // exactly 30,000. If the message alone exceeds the limit, the clamp clears all
                    // old text and the message is still appended whole.
                    int removeCount = textBox.Text.Length + message.Length - maxLength;

                    if (removeCount < 0) removeCount = 0;
                    if (removeCount > textBox.Text.Length) removeCount = textBox.Text.Length;

                    textBox.Text = textBox.Text.Remove(0, removeCount);
                }

                // Simple append
                textBox.AppendText(message);

                if (autoScroll) {
                    // Scroll to bottom
                    textBox.Select(textBox.Text.Length, 0); // Set caret to end
                    textBox.ScrollToCaret(); // And scroll there
                }
            }
        }

        public override void WriteLine(String message) {
            Write(message + NewLine);
        }

        public override Encoding Encoding {
            get {
                return System.Text.Encoding.UTF8;
            }
        }

        // Delegate for async write
        private delegate void OutputDelegate(string message);
    }
}
