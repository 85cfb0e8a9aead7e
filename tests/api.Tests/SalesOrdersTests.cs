/*
 * Points SDE_DATA at a temporary file of "dealer order" lines and checks that dealer 7 gets 700
 * and 702 in file order. The count is read at offset 0 and the array pointer at 8, and the caller
 * frees the array. A dealer with no lines gives false.
 */
using System;
using System.IO;
using Xunit;

public unsafe class SalesOrdersTests
{
    [Fact]
    public void ListSalesOrdersListsTheDealersOrders()
    {
        string data = Path.GetTempFileName();
        File.WriteAllText(data, "7 700\n8 800\n7 702\n");
        Environment.SetEnvironmentVariable("SDE_DATA", data);
        try
        {
            byte* list = stackalloc byte[sizeof(WebApp.SalesOrderList)];
            Assert.True(Module1.ListSalesOrders(null, 7, (WebApp.SalesOrderList*)list));
            ulong* orders = *(ulong**)(list + 8);
            Assert.Equal(2, *(int*)list);
            Assert.Equal(new ulong[] { 700, 702 }, new[] { orders[0], orders[1] });
            Module1.free(orders);
            Assert.False(Module1.ListSalesOrders(null, 9, (WebApp.SalesOrderList*)list));
        }
        finally
        {
            File.Delete(data);
        }
    }
}
