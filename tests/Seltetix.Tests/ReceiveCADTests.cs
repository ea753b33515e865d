using System.Drawing;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Seltetix;
using VEntity;
using Xunit;

public class ReceiveCADTests
{
    static readonly Drawing drawing = new Drawing();
    static readonly AutoResetEvent ended = new AutoResetEvent(false);

    static ReceiveCADTests()
    {
        ReceiveCAD.Start(drawing, null, () => ended.Set());
    }

    // Sends one message as the sending program does and waits for the end callback.
    static bool Send(string xml, int wait)
    {
        using (var pipe = new NamedPipeClientStream(".", "1004@3@温馨工作室", PipeDirection.Out))
        {
            pipe.Connect(10000);
            new BinaryFormatter().Serialize(pipe, xml);
        }
        bool added = ended.WaitOne(wait);
        // The receiver closes this connection after the end callback; under Mono a sender that
        // connects before that is dropped with it, so the next message waits a moment.
        Thread.Sleep(300);
        return added;
    }

    [Fact]
    public void LinesPolylinesAndTextsReachTheDrawing()
    {
        lock (drawing)
        {
            drawing.Entities.Clear();
            Assert.True(Send("<D><Line SP=\"0,0,0\" EP=\"1000,0,0\" C=\"255,0,0\" Layer=\"梁\"/>"
                + "<Polyline XY=\"0,0,100,0,100,100\" Bulge=\"0\" Fa1=\"true\" C=\"0,255,0\"/>"
                + "<Circle C=\"1,1,1\"/>"
                + "<Text Text=\"KL1\" XY=\"50,20\" Height=\"3.5\" C=\"0,0,255\"/></D>", 5000));
            Assert.Equal(3, drawing.Entities.Count);
            var line = (Line)drawing.Entities[0];
            Assert.Equal(1000, line.EP.X);
            Assert.Equal(Color.FromArgb(255, 0, 0), line.Color);
            Assert.Equal("梁", line.Layer);
            var pl = (Polyline)drawing.Entities[1];
            Assert.Equal(new double[] { 0, 0, 100, 0, 100, 100 }, pl.XY);
            Assert.True(pl.Fa1);
            var text = (Text)drawing.Entities[2];
            Assert.Equal("KL1", text.Value);
            Assert.Equal(20, text.Point.Y);
            Assert.Equal(3.5, text.Height);
            Assert.Equal(Color.FromArgb(0, 0, 255), text.Color);
        }
    }

    [Fact]
    public void ABadChildAddsNothingAndTheNextMessageIsReceived()
    {
        lock (drawing)
        {
            drawing.Entities.Clear();
            Assert.False(Send("<D><Text Text=\"A\" XY=\"0,0\" C=\"0,0,0\"/><Line SP=\"0,0,0\" EP=\"1,0,0\" C=\"1,2\"/></D>", 1000));
            // Messages are handled in turn, so the first was done with before this one arrived.
            Assert.True(Send("<D><Line SP=\"0,0,0\" EP=\"1,0,0\" C=\"1,2,3\"/></D>", 5000));
            Assert.IsType<Line>(drawing.Entities.Single());
        }
    }
}
