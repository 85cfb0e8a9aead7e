/*
 * Opens the management dialog on an STA thread over a four-byte counter that the test owns. It
 * finds the form through Application.OpenForms and checks that the label follows the counter from
 * 3 to 4. Until polls every 100 ms for up to ten seconds and returns the last value read even when
 * the condition never holds, so the assertion after it reports the failure.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public unsafe class ManagementDialogTests
{
    static T Until<T>(Func<T> read, Func<T, bool> done)
    {
        var clock = Stopwatch.StartNew();
        T value = read();
        while (!done(value) && clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            Thread.Sleep(100);
            value = read();
        }
        return value;
    }

    [Fact]
    public void ManagementDialogShowsTheRequestsHandled()
    {
        IntPtr status = Marshal.AllocHGlobal(4);
        Marshal.WriteInt32(status, 3);
        var shown = new Thread(() => Module1.ShowManagementDialog((Server.IWebServerStatus*)status));
        shown.SetApartmentState(ApartmentState.STA);
        shown.Start();
        Form dialog = Until(() => Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "Web server" && form.IsHandleCreated), form => form != null);
        Assert.NotNull(dialog);
        // Invoke runs the read on the dialog's thread, which owns the label; the IsHandleCreated
        // check above makes sure Invoke has a handle to post to.
        Func<string> requests = () => (string)dialog.Invoke((Func<string>)(() => dialog.Controls[0].Text));
        Assert.Equal("Requests handled: 3", requests());
        Marshal.WriteInt32(status, 4);
        Assert.Equal("Requests handled: 4", Until(requests, text => text.EndsWith("4")));
        dialog.Invoke((Action)dialog.Close);
        Assert.True(shown.Join(10000));
        // Freed only after the dialog thread has ended, since its timer reads this memory until
        // then.
        Marshal.FreeHGlobal(status);
    }
}
