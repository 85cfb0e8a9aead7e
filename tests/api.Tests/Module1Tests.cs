/*
 * Checks Module1's name cleaning, its native string helpers and its memory routines by building
 * native-layout memory by hand and reading fixed offsets. makeString and makeDADString take
 * NUL-terminated ASCII, and null gives "". StdString builds std::string images for
 * EqualsIgnoreCase, and any heap buffers it allocates are freed in finally.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

public unsafe class Module1Tests
{
    [Theory]
    [InlineData("Cust #", "CustNum")]
    [InlineData("Credit %", "CreditPercent")]
    [InlineData("3rd-party", "_3RdParty")]
    [InlineData("Ship-To/Bill-To", "ShipToBillTo")]
    [InlineData("", "")]
    [InlineData(null, "")]
    public void MakeValidNameMakesIdentifiers(string name, string expected)
    {
        // Per these cases, spaces and separators are dropped, '#' becomes Num and '%' becomes
        // Percent, a leading digit gets '_' in front, and null yields "".
        Assert.Equal(expected, Module1.MakeValidName(name));
    }

    [Theory]
    [InlineData("Cust #", "CustNum", "Cust_Num")]
    [InlineData("3rd-party", "_3RdParty", "_3rd_party")]
    public void NativeTextMakesValidNames(string text, string valid, string dad)
    {
        fixed (byte* data = Encoding.ASCII.GetBytes(text + "\0"))
        {
            Assert.Equal(valid, Module1.makeString(data));
            // makeDADString keeps the original case and puts '_' where makeString drops a
            // separator, e.g. "Cust #" gives "Cust_Num".
            Assert.Equal(dad, Module1.makeDADString(data));
        }
        Assert.Equal("", Module1.makeString(null));
        Assert.Equal("", Module1.makeDADString(null));
    }

    // A std::string (std.basic_string) in memory: text in the 16-byte buffer, or behind a pointer at 0
    // when the capacity is 16 or more; size at 16, capacity at 20.
    static byte[] StdString(string text, out IntPtr heap)
    {
        var block = new byte[sizeof(std.basic_string)];
        byte[] bytes = Encoding.ASCII.GetBytes(text + "\0");
        heap = IntPtr.Zero;
        // Under 16 characters the text and its NUL fit the in-place buffer, e.g. "Sales Order"
        // (11) fills bytes 0 to 11 and the capacity is written as 15.
        if (text.Length < 16)
        {
            Array.Copy(bytes, block, bytes.Length);
            BitConverter.GetBytes(15).CopyTo(block, 20);
        }
        else
        {
            heap = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, heap, bytes.Length);
            BitConverter.GetBytes(heap.ToInt64()).CopyTo(block, 0);
            // In the heap case the capacity is the length, e.g. 19 for "Dealer Sales Orders".
            BitConverter.GetBytes(text.Length).CopyTo(block, 20);
        }
        BitConverter.GetBytes(text.Length).CopyTo(block, 16);
        return block;
    }

    /// <summary>
    /// The cases cover a difference in case only, equal lengths differing in the last character
    /// (both on the heap), and different lengths that pair an in-place string with a heap string.
    /// </summary>
    [Theory]
    [InlineData("Sales Order", "sALES oRDER", true)]
    [InlineData("Dealer Sales Orders", "Dealer Sales Ordert", false)]
    [InlineData("Sales Order", "Dealer Sales Orders", false)]
    public void EqualsIgnoreCaseComparesStdStrings(string left, string right, bool expected)
    {
        byte[] l = StdString(left, out IntPtr leftHeap), r = StdString(right, out IntPtr rightHeap);
        try
        {
            fixed (byte* lp = l, rp = r)
                Assert.Equal(expected, Module1.EqualsIgnoreCase((std.basic_string*)lp, (std.basic_string*)rp));
        }
        finally
        {
            // FreeHGlobal does nothing for IntPtr.Zero, so the in-place case needs no check.
            Marshal.FreeHGlobal(leftHeap);
            Marshal.FreeHGlobal(rightHeap);
        }
    }

    [Fact]
    public void CreateRequestPwsCopiesTheWebPwsForARequest()
    {
        screen_c* web = Module1.CreatePWS(null);
        byte* w = (byte*)web;
        // Marks in the web block before the copy: byte 1000 must reach the copy unchanged, and the
        // short at 106 must go from 5 to 6 there.
        w[1000] = 42;
        *(short*)(w + 106) = 5;
        byte* request = (byte*)Module1.CreateRequestPws(null, web);
        Assert.True(request != w);
        Assert.Equal(6, *(short*)(request + 106));
        Assert.Equal(1, *(int*)(request + 35968));
        Assert.Equal(4, *(int*)(request + 37688));
        Assert.Equal(42, request[1000]);
        // The source block must stay as it was, including the ints that the copy sets to 1 and 4,
        // which CreatePWS leaves at 0.
        Assert.Equal(5, *(short*)(w + 106));
        Assert.Equal(0, *(int*)(w + 35968));
        Assert.Equal(0, *(int*)(w + 37688));
    }

    [Fact]
    public void DestroyAppReleasesTheDocument()
    {
        byte* app = stackalloc byte[sizeof(WebApp.App)];
        *(void**)(app + 8) = Module1.malloc(64);
        // Only the pointer at offset 8 is set, and DestroyApp must release it and write null back.
        Module1.DestroyApp((WebApp.App*)app);
        Assert.True(*(void**)(app + 8) == null);
    }
}
