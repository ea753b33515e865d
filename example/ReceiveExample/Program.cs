// Does the CAD program's part and no more: hands the stand-in drawing to ReceiveCAD, sends each XML
// file named on the command line through the pipe as the sending program does, and prints what the
// drawing received.
using System;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Seltetix;
using VEntity;

static class Program
{
    static void Main(string[] args)
    {
        var drawing = new Drawing();
        var ended = new AutoResetEvent(false);
        ReceiveCAD.Start(drawing, () => Console.WriteLine("start"), () => ended.Set());
        foreach (string file in args)
        {
            // One string a connection.
            using (var pipe = new NamedPipeClientStream(".", "1004@3@温馨工作室", PipeDirection.Out))
            {
                pipe.Connect(10000);
                new BinaryFormatter().Serialize(pipe, File.ReadAllText(file));
            }
            Console.WriteLine(file + (ended.WaitOne(10000) ? ": received" : ": nothing added"));
            // The receiver closes this connection after the end callback; under Mono a sender
            // that connects before that is dropped with it.
            Thread.Sleep(300);
        }
        foreach (object e in drawing.Entities)
        {
            var en = (Entity)e;
            string what = e.GetType().Name;
            if (e is Line) what += " " + ((Line)e).SP + " " + ((Line)e).EP;
            if (e is Polyline) what += " " + string.Join(",", ((Polyline)e).XY) + " bulge " + ((Polyline)e).Bulge + " fa1 " + ((Polyline)e).Fa1;
            if (e is Text) what += " \"" + ((Text)e).Value + "\" at " + ((Text)e).Point + " height " + ((Text)e).Height;
            Console.WriteLine(what + " colour " + en.Color.R + "," + en.Color.G + "," + en.Color.B + " layer " + en.Layer);
        }
    }
}
