// A stand-in for SQL Server: answers the TDS messages that System.Data.SqlClient sends for this
// program (prelogin without encryption, login, SQL batches, sp_executesql calls) and hands each
// command on to a SQLite file, after translating the few T-SQL bits the program sends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class TdsServer
    {
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1);
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        // VERSION 16.0.1000, ENCRYPTION 2 (not supported), INSTOPT 0, THREADID empty, MARS 0.
        private static readonly byte[] PreloginReply =
        {
            0x00, 0x00, 0x1A, 0x00, 0x06, 0x01, 0x00, 0x20, 0x00, 0x01, 0x02, 0x00, 0x21, 0x00, 0x01,
            0x03, 0x00, 0x22, 0x00, 0x00, 0x04, 0x00, 0x22, 0x00, 0x01, 0xFF,
            0x10, 0x00, 0x03, 0xE8, 0x00, 0x00, 0x02, 0x00, 0x00
        };

        private readonly string connectionString;
        private TcpListener listener;

        public TdsServer(string file)
        {
            connectionString = new SqliteConnectionStringBuilder { DataSource = file, DefaultTimeout = 30 }.ToString();
        }

        /// <summary>Runs a T-SQL script (CREATE and INSERT statements) against the store.</summary>
        public void RunScript(string path)
        {
            using (SqliteConnection conn = new SqliteConnection(connectionString))
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = Translate(File.ReadAllText(path));
                cmd.ExecuteNonQuery();
            }
        }

        public void Start(int port)
        {
            // Listens only on the loopback address, unlike SQL Server, which can accept
            // connections from other machines.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        // One session, one SQLite connection: last_insert_rowid() is per connection.
        private void Serve(TcpClient client)
        {
            using (client)
            using (SqliteConnection conn = new SqliteConnection(connectionString))
            {
                conn.Open();
                NetworkStream stream = client.GetStream();
                byte type;
                byte[] message;
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    BinaryWriter reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                    if (type == 0x12) reply.Write(PreloginReply);
                    else if (type == 0x10) WriteLoginAck(reply);
                    else if (type == 0x01)
                    {
                        int headers = BitConverter.ToInt32(message, 0);
                        Execute(conn, Encoding.Unicode.GetString(message, headers, message.Length - headers), new Dictionary<string, object>(), reply);
                    }
                    else if (type == 0x03) ExecuteRpc(conn, message, reply);
                    Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                }
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(stream, header)) return null;
                type = header[0];
                byte[] payload = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(stream, payload)) return null;
                message.Write(payload, 0, payload.Length);
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        private static void Send(Stream stream, byte[] reply)
        {
            const int size = 4096 - 8;
            int at = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(size, reply.Length - at);
                bool last = at + n >= reply.Length;
                byte[] header = { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(reply, at, n);
                at += n;
            } while (at < reply.Length);
        }

        /// <summary>
        /// The login message is never read, so any user name and password are accepted, unlike SQL
        /// Server, which checks them.
        /// </summary>
        private static void WriteLoginAck(BinaryWriter w)
        {
            // ENVCHANGE collation: the client needs it for parameterised commands.
            w.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05 });
            w.Write(Collation);
            w.Write((byte)0);
            const string name = "SQL Server stand-in";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
            w.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
            WriteBVarchar(w, name);
            w.Write(new byte[] { 0x10, 0x00, 0x03, 0xE8 });
            WriteDone(w, 0, 0, 0);
        }

        // sp_executesql by id: @stmt, @params, then the named parameters.
        private static void ExecuteRpc(SqliteConnection conn, byte[] m, BinaryWriter reply)
        {
            int at = BitConverter.ToInt32(m, 0) + 4 + 2;
            string sql = null;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            while (at < m.Length)
            {
                string name = Encoding.Unicode.GetString(m, at + 1, m[at] * 2);
                at += 1 + m[at] * 2 + 1;
                byte type = m[at++];
                object value = DBNull.Value;
                if (type == 0xE7)
                {
                    int length = BitConverter.ToUInt16(m, at + 7);
                    at += 9;
                    if (length != 0xFFFF)
                    {
                        value = Encoding.Unicode.GetString(m, at, length);
                        at += length;
                    }
                }
                else
                {
                    int length = m[at + 1];
                    at += 2;
                    if (length > 0)
                    {
                        // Only the parameter types handled on these lines and the text type above
                        // are read; any other throws NotSupportedException outside Execute's
                        // catch, ending the session's thread, whereas SQL Server accepts every
                        // parameter type.
                        if (type == 0x26) value = length == 8 ? BitConverter.ToInt64(m, at) : length == 4 ? BitConverter.ToInt32(m, at) : length == 2 ? BitConverter.ToInt16(m, at) : m[at];
                        else if (type == 0x6D) value = length == 8 ? BitConverter.ToDouble(m, at) : BitConverter.ToSingle(m, at);
                        else if (type == 0x68) value = m[at] != 0;
                        else if (type == 0x6F) value = Epoch.AddDays(BitConverter.ToInt32(m, at)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, at + 4) / 0.3));
                        else throw new NotSupportedException("Parameter type 0x" + type.ToString("X2"));
                    }
                    at += length;
                }
                if (name != "") parameters[name] = value;
                else if (sql == null) sql = (string)value;
            }
            Execute(conn, sql, parameters, reply);
        }

        private static void Execute(SqliteConnection conn, string sql, Dictionary<string, object> parameters, BinaryWriter reply)
        {
            try
            {
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = Translate(sql);
                    foreach (KeyValuePair<string, object> p in parameters) cmd.Parameters.AddWithValue(p.Key, p.Value);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0) WriteResultSet(reader, reply);
                        } while (reader.NextResult());
                        int count = reader.RecordsAffected;
                        // A single done token carries the total rows affected for the whole batch,
                        // where SQL Server reports each statement on its own.
                        WriteDone(reply, count >= 0 ? 0x10 : 0, 0, Math.Max(count, 0));
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, whether from translation or SQLite, is sent under one fixed error
                // number and class with SQLite's message, unlike SQL Server's distinct number for
                // each error.
                WriteError(reply, e.Message);
            }
        }

        private static void WriteResultSet(SqliteDataReader reader, BinaryWriter w)
        {
            int n = reader.FieldCount;
            char[] kinds = new char[n];
            w.Write((byte)0x81);
            w.Write((ushort)n);
            for (int i = 0; i < n; i++)
            {
                string type = reader.GetDataTypeName(i).ToUpperInvariant();
                // Column types come from SQLite's declared type names: any name containing INT is
                // sent as an 8-byte integer and anything unmatched as Unicode text, where SQL
                // Server sends each column's own type and width.
                kinds[i] = type.Contains("INT") ? 'i' : type.Contains("FLOAT") || type.Contains("REAL") ? 'f' : type.Contains("DATE") ? 'd' : 's';
                w.Write(0);
                w.Write((ushort)0x0009);
                if (kinds[i] == 'i') w.Write(new byte[] { 0x26, 0x08 });
                else if (kinds[i] == 'f') w.Write(new byte[] { 0x6D, 0x08 });
                else if (kinds[i] == 'd') w.Write(new byte[] { 0x6F, 0x08 });
                else
                {
                    w.Write(new byte[] { 0xE7, 0x40, 0x1F });
                    w.Write(Collation);
                }
                WriteBVarchar(w, reader.GetName(i));
            }
            long rows = 0;
            while (reader.Read())
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < n; i++)
                {
                    object v = reader.GetValue(i);
                    if (v is DBNull)
                    {
                        if (kinds[i] == 's') w.Write((ushort)0xFFFF);
                        else w.Write((byte)0);
                    }
                    else if (kinds[i] == 'i')
                    {
                        w.Write((byte)8);
                        w.Write(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                    }
                    else if (kinds[i] == 'f')
                    {
                        w.Write((byte)8);
                        w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                    }
                    else if (kinds[i] == 'd')
                    {
                        DateTime d = DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                        w.Write((byte)8);
                        w.Write((d.Date - Epoch).Days);
                        w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                    else
                    {
                        string s = Convert.ToString(v, CultureInfo.InvariantCulture);
                        w.Write((ushort)(s.Length * 2));
                        w.Write(Encoding.Unicode.GetBytes(s));
                    }
                }
                rows++;
            }
            WriteDone(w, 0x11, 0xC1, rows);
        }

        private static void WriteDone(BinaryWriter w, int status, int command, long count)
        {
            w.Write((byte)0xFD);
            w.Write((ushort)status);
            w.Write((ushort)command);
            w.Write(count);
        }

        private static void WriteError(BinaryWriter w, string message)
        {
            const string server = "standin";
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            w.Write(50000);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((ushort)message.Length);
            w.Write(Encoding.Unicode.GetBytes(message));
            WriteBVarchar(w, server);
            w.Write((byte)0);
            w.Write(1);
            WriteDone(w, 0x02, 0, 0);
        }

        private static void WriteBVarchar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        /// <summary>
        /// T-SQL to SQLite: N'...' prefixes dropped outside literals, SCOPE_IDENTITY()/@@IDENTITY,
        /// and int identity(1,1) primary key.
        /// </summary>
        private static string Translate(string sql)
        {
            StringBuilder sb = new StringBuilder(sql.Length);
            bool inLiteral = false;
            // Only N-prefix removal and the two rewrites below are done; any other T-SQL reaches
            // SQLite unchanged and fails there if SQLite rejects it.
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') inLiteral = !inLiteral;
                else if (!inLiteral && (c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''
                    && (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_'))) continue;
                sb.Append(c);
            }
            // last_insert_rowid() gives the last insert on this SQLite connection, not SQL
            // Server's current scope, and the rewrite applies inside string literals too.
            string s = Regex.Replace(sb.ToString(), @"SCOPE_IDENTITY\(\)|@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            return Regex.Replace(s, @"\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)\s+primary\s+key", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
        }
    }
}
