// Does the desktop application's part: creates the object as CreateObject("KNmCinvaBD.KNmCinva")
// would, connects, logs in, writes rows to a provider and reads them back.
// Arguments: host port user password provider row...
using KNmCinvaBD;
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var server = new KNmCinva();
        server.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        int code = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
        Console.WriteLine("ProgramLogin: " + code + " " + (dataOut is object[] ? string.Join(",", (object[])dataOut) : dataOut) + " " + error);
        if (code != 0)
            return;
        object ownerData = null;
        for (int i = 5; i < args.Length; i++)
        {
            int errorCount;
            server.AS_ApplyUpdates(args[4], args[i], 0, out errorCount, ref ownerData);
        }
        int recsOut;
        object parameters = DBNull.Value;
        object records = server.AS_GetRecords(args[4], -1, out recsOut, 0, "", ref parameters, ref ownerData);
        Console.WriteLine(recsOut + " records:\n" + records);
        server.Dispose();
    }
}
