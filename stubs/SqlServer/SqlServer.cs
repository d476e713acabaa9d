// Stand-in for Microsoft SQL Server, which can't be had here: a listener on 127.0.0.1:1433 that
// speaks enough TDS for Mono's SqlClient (pre-login without TLS, any login, SQL batches) and hands
// each batch to SQLite (Mono.Data.Sqlite) in the database file named on the command line.
// It rewrites "select top N ..." to "... limit N" and "int IDENTITY(1,1)" to "integer";
// every column comes back as NVARCHAR(MAX) holding the value as SQLite stores it.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

class SqlServer
{
    static SqliteConnection db;
    static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    static void Main(string[] args)
    {
        db = new SqliteConnection("Data Source=" + args[0]);
        db.Open();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1:1433, database " + args[0]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)).Start();
        }
    }

    static void Serve(TcpClient client)
    {
        try
        {
            using (client)
            {
                NetworkStream s = client.GetStream();
                int type;
                byte[] msg;
                while ((msg = Read(s, out type)) != null)
                {
                    if (type == 0x12) Send(s, new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 8, 0, 0, 194, 0, 0, 2 });
                    else if (type == 0x10) Send(s, Login());
                    else if (type == 0x01) Send(s, Batch(msg));
                    else if (type == 0x06) Send(s, Done(new MemoryStream(), 0x20, 0, 0));
                    else Send(s, Error("request type " + type + " is not supported"));
                }
            }
        }
        catch (IOException)
        {
        }
    }

    // one request: its packets joined until the one with the end-of-message bit
    static byte[] Read(Stream s, out int type)
    {
        MemoryStream m = new MemoryStream();
        type = 0;
        while (true)
        {
            byte[] h = ReadN(s, 8);
            if (h == null) return null;
            type = h[0];
            byte[] body = ReadN(s, ((h[2] << 8) | h[3]) - 8);
            if (body == null) return null;
            m.Write(body, 0, body.Length);
            if ((h[1] & 1) != 0) return m.ToArray();
        }
    }

    static byte[] ReadN(Stream s, int n)
    {
        byte[] b = new byte[n];
        for (int o = 0, r; o < n; o += r)
        {
            if ((r = s.Read(b, o, n - o)) <= 0) return null;
        }
        return b;
    }

    // a reply in packets of at most 4096 bytes, the last one marked end-of-message
    static void Send(Stream s, byte[] data)
    {
        int o = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(4096 - 8, data.Length - o);
            byte[] h = { 4, (byte)(o + n == data.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 };
            s.Write(h, 0, 8);
            s.Write(data, o, n);
            o += n;
        } while (o < data.Length);
        s.Flush();
    }

    static void BVarchar(BinaryWriter w, string v)
    {
        w.Write((byte)v.Length);
        w.Write(Encoding.Unicode.GetBytes(v));
    }

    static byte[] Done(MemoryStream m, int status, int cmd, long count)
    {
        BinaryWriter w = new BinaryWriter(m);
        w.Write((byte)0xFD);
        w.Write((ushort)status);
        w.Write((ushort)cmd);
        w.Write(count);
        return m.ToArray();
    }

    static byte[] Login()
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        string name = "SqlServer stand-in";
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + 1 + 2 * name.Length + 4));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarchar(w, name);
        w.Write(new byte[] { 8, 0, 0, 194 });
        w.Write((byte)0xE3);
        w.Write((ushort)8);
        w.Write((byte)7);
        w.Write((byte)5);
        w.Write(collation);
        w.Write((byte)0);
        return Done(m, 0, 0, 0);
    }

    static byte[] Error(string message)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        string server = "127.0.0.1";
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4));
        // Every failure is reported as error number 50000 with severity 16, whereas SQL Server
        // gives each kind of error its own number and severity.
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        BVarchar(w, server);
        BVarchar(w, "");
        w.Write(1);
        return Done(m, 2, 0, 0);
    }

    static long Changes()
    {
        return (long)new SqliteCommand("select total_changes()", db).ExecuteScalar();
    }

    static byte[] Batch(byte[] msg)
    {
        int headers = BitConverter.ToInt32(msg, 0);
        string sql = Rewrite(Encoding.Unicode.GetString(msg, headers, msg.Length - headers));
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        if (sql.Trim() == "") return Done(m, 0, 0, 0);
        // All client connections share this single SQLite connection, so batches from different
        // clients run one at a time, whereas SQL Server gives each connection its own session.
        lock (db)
        {
            try
            {
                long before = Changes();
                long rows = 0;
                int columns;
                using (SqliteDataReader r = new SqliteCommand(sql, db).ExecuteReader())
                {
                    columns = r.FieldCount;
                    if (columns > 0)
                    {
                        w.Write((byte)0x81);
                        w.Write((ushort)columns);
                        for (int i = 0; i < columns; i++)
                        {
                            w.Write(0);
                            w.Write((ushort)1);
                            w.Write((byte)0xE7);
                            w.Write((ushort)0xFFFF);
                            w.Write(collation);
                            BVarchar(w, r.GetName(i));
                        }
                    }
                    while (columns > 0 && r.Read())
                    {
                        rows++;
                        w.Write((byte)0xD1);
                        for (int i = 0; i < columns; i++)
                        {
                            if (r.IsDBNull(i))
                            {
                                // A null column is sent as the all-ones length marker of a
                                // NVARCHAR(MAX) value, because every column is declared with that
                                // type whatever its SQLite type is.
                                w.Write(ulong.MaxValue);
                                continue;
                            }
                            // a date or time column is read as stored, not parsed
                            string type = r.GetDataTypeName(i) ?? "";
                            byte[] v = Encoding.Unicode.GetBytes(Regex.IsMatch(type, "date|time", RegexOptions.IgnoreCase) ? r.GetString(i) : Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture));
                            w.Write((long)v.Length);
                            if (v.Length > 0)
                            {
                                w.Write(v.Length);
                                w.Write(v);
                            }
                            w.Write(0);
                        }
                    }
                }
                if (columns > 0)
                {
                    Done(m, 0x11, 0xC1, rows);
                    return Done(m, 0, 0, 0);
                }
                return Done(m, 0x10, 0, Changes() - before);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + ": " + sql);
                return Error(e.Message);
            }
        }
    }

    // SQL Server's dialect as SQLite takes it
    static string Rewrite(string sql)
    {
        sql = Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "integer", RegexOptions.IgnoreCase);
        MatchCollection tops = Regex.Matches(sql, @"\bselect\s+top\s+(\d+)\s+", RegexOptions.IgnoreCase);
        for (int k = tops.Count - 1; k >= 0; k--)
        {
            Match t = tops[k];
            int end = t.Index + t.Length;
            for (int depth = 0; end < sql.Length; end++)
            {
                char c = sql[end];
                if (c == '\'')
                {
                    int quote = sql.IndexOf('\'', end + 1);
                    end = quote < 0 ? sql.Length - 1 : quote;
                }
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) break;
                else if (c == ';' && depth == 0) break;
            }
            sql = sql.Substring(0, t.Index) + "select " + sql.Substring(t.Index + t.Length, end - t.Index - t.Length) + " limit " + t.Groups[1].Value + sql.Substring(end);
        }
        return sql;
    }
}
