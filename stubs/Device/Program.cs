// Stands in for the exciter control unit: answers the unit's protocol (ESC, SID, 4 hex chars
// LEN, payload, 2 hex chars CS) over TCP on 127.0.0.1:<port>, one client at a time, from a memory
// loaded from a parameter file. Usage: mono Device.exe <port> <file.par>
// Lines "address=value" on a redirected stdin (a pipe or fifo) set values as the unit itself would,
// e.g. "6107=FFFF0000" (set mode requested) or "6101=01000E10" (a new measurement).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Device
{
    internal static class Program
    {
        private const char ESC = (char)0x1B;
        // The parameter checksum: status + 16-bit sum of the data of all 63xx values.
        private const string CHECKSUM_ADDRESS = "6901";
        // The command that starts an upload; the unit then backs up its 63xx values as 73xx.
        private const string UPLOAD_START = "6B01";
        private static readonly string[] READ_SIDS = { "61", "63", "65", "67", "68", "69", "6B", "72", "73" };

        /// <summary>
        /// Address (SID + index) to value, e.g. "6301" → "01000FA0".
        /// </summary>
        private static readonly Dictionary<string, string> memory = new Dictionary<string, string>();

        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono Device.exe <port> <file.par>");
                return 1;
            }
            Load(args[1]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Print("listening on 127.0.0.1:" + args[0] + ", " + memory.Count + " values");
            if (Console.IsInputRedirected)
            {
                Thread input = new Thread(ReadInput);
                input.IsBackground = true;
                input.Start();
            }
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    Print("client connected");
                    Serve(client.GetStream());
                    Print("client disconnected");
                }
            }
        }

        /// <summary>
        /// Sections [E1] [E3] … hold "index=value" lines of SID section - 0x80; [Sys] is skipped.
        /// The factory copy (72xx) and the backup (73xx) start as the file's 63xx values.
        /// </summary>
        private static void Load(string path)
        {
            string sid = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int section;
                if (line.StartsWith("["))
                {
                    sid = null;
                    if (line.Length == 4 && int.TryParse(line.Substring(1, 2), NumberStyles.HexNumber, null, out section) && section >= 0x80)
                        sid = (section - 0x80).ToString("X2");
                    continue;
                }
                int equals = line.IndexOf('=');
                if (sid != null && equals > 0)
                    memory[sid + line.Substring(0, equals)] = line.Substring(equals + 1);
            }
            foreach (string address in memory.Keys.Where(a => a.StartsWith("63")).ToList())
            {
                memory["72" + address.Substring(2)] = memory[address];
                memory["73" + address.Substring(2)] = memory[address];
            }
        }

        /// <summary>
        /// Applies "address=value" lines from stdin to the memory.
        /// </summary>
        private static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                int equals = line.IndexOf('=');
                if (equals <= 0)
                    continue;
                lock (memory)
                    memory[line.Substring(0, equals).Trim().ToUpperInvariant()] = line.Substring(equals + 1).Trim();
                Print("set " + line.Trim());
            }
        }

        private static void Serve(NetworkStream stream)
        {
            string pending = "";
            byte[] chunk = new byte[1024];
            try
            {
                int count;
                while ((count = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    pending += Encoding.ASCII.GetString(chunk, 0, count);
                    string frame;
                    // Several frames may come in one write; each is cut off by its length.
                    while ((frame = TakeFrame(ref pending)) != null)
                    {
                        string answer;
                        lock (memory)
                            answer = Answer(frame);
                        Print(frame.Substring(1) + " -> " + (answer == null ? "(bad frame, no answer)" : answer.Substring(1)));
                        if (answer != null)
                        {
                            byte[] bytes = Encoding.ASCII.GetBytes(answer);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Cuts one whole frame (LEN + 9 chars) off the front of pending; chars before an ESC are
        /// dropped. Null until a whole frame is there.
        /// </summary>
        private static string TakeFrame(ref string pending)
        {
            while (true)
            {
                int start = pending.IndexOf(ESC);
                if (start < 0)
                {
                    pending = "";
                    return null;
                }
                pending = pending.Substring(start);
                if (pending.Length < 7)
                    return null;
                int length;
                if (!int.TryParse(pending.Substring(3, 4), NumberStyles.HexNumber, null, out length))
                {
                    pending = pending.Substring(1);
                    continue;
                }
                if (pending.Length < length + 9)
                    return null;
                string frame = pending.Substring(0, length + 9);
                pending = pending.Substring(length + 9);
                return frame;
            }
        }

        /// <summary>
        /// SID 60 is a batch read of 4-char addresses, the READ_SIDS read one value, any other SID
        /// writes into address (SID - 1) + index. Null for a frame with a wrong checksum or SID.
        /// </summary>
        private static string Answer(string frame)
        {
            int sidValue;
            string sid = frame.Substring(1, 2);
            string payload = frame.Substring(7, frame.Length - 9);
            if (!Checksum(frame.Substring(0, frame.Length - 2)).Equals(frame.Substring(frame.Length - 2))
                || !int.TryParse(sid, NumberStyles.HexNumber, null, out sidValue) || payload.Length < 2)
                return null;
            string answerSid = (sidValue + 0x80).ToString("X2");
            string index = payload.Substring(0, 2);

            if (sid == "60")
            {
                StringBuilder records = new StringBuilder();
                for (int i = 0; i + 4 <= payload.Length; i += 4)
                {
                    string address = payload.Substring(i, 4);
                    records.Append(address + Read(address));
                }
                return Frame(answerSid, records.ToString());
            }
            if (READ_SIDS.Contains(sid))
                return Frame(answerSid, index + Read(sid + index));

            Write((sidValue - 1).ToString("X2") + index, payload.Substring(2));
            return Frame(answerSid, index);
        }

        /// <summary>
        /// An address the memory lacks reads as zeros of its width (status "0000": a hidden row).
        /// </summary>
        private static string Read(string address)
        {
            string value;
            if (memory.TryGetValue(address, out value))
                return value;
            switch (address.Substring(0, 2))
            {
                case "65":
                    return new string('0', 14);
                case "67":
                    return new string('0', 10);
                case "6B":
                case "6C":
                    return new string('0', 4);
                default:
                    return new string('0', 8);
            }
        }

        /// <summary>
        /// Stores data after the value's 4 status chars (6B values have none), fitted to the
        /// value's width; no data (a command) zeros the whole value. A write to an address the
        /// memory lacks is answered and changes nothing.
        /// </summary>
        private static void Write(string address, string data)
        {
            string value;
            if (address == UPLOAD_START && data.Length == 0)
            {
                foreach (string key in memory.Keys.Where(a => a.StartsWith("63")).ToList())
                    memory["73" + key.Substring(2)] = memory[key];
            }
            if (!memory.TryGetValue(address, out value))
                return;
            if (data.Length == 0)
            {
                memory[address] = new string('0', value.Length);
            }
            else
            {
                int status = address.StartsWith("6B") ? 0 : Math.Min(4, value.Length);
                int width = value.Length - status;
                data = data.PadLeft(width, '0').Substring(0, width);
                memory[address] = value.Substring(0, status) + data;
            }
            if (address.StartsWith("63") && memory.TryGetValue(CHECKSUM_ADDRESS, out value))
            {
                // As the program's .par load adds them: a 16-bit sum of value chars 4-7.
                ushort sum = 0;
                foreach (KeyValuePair<string, string> pair in memory.Where(p => p.Key.StartsWith("63")))
                    sum += ushort.Parse(pair.Value.Substring(4, 4), NumberStyles.HexNumber);
                memory[CHECKSUM_ADDRESS] = value.Substring(0, 4) + sum.ToString("X4");
            }
        }

        private static string Frame(string sid, string payload)
        {
            string frame = ESC + sid + payload.Length.ToString("X4") + payload;
            return frame + Checksum(frame);
        }

        /// <summary>
        /// Sum of all bytes, ESC included, mod 256, as 2 upper-case hex chars.
        /// </summary>
        private static string Checksum(string text)
        {
            byte sum = 0;
            foreach (byte b in Encoding.ASCII.GetBytes(text))
                sum += b;
            return sum.ToString("X2");
        }

        private static void Print(string line)
        {
            Console.WriteLine(line);
            Console.Out.Flush();
        }
    }
}
