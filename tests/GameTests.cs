/*
 * Drives the FactoryGame program end to end through its Windows Forms window. A shared Game
 * fixture starts the program, snapshots the first controls and waits out one payout countdown.
 * Each test then clicks buttons and fakes mouse moves and presses on the window, then polls the
 * controls until the expected preview, factory, balance or console output appears. Every control
 * read and input goes through Invoke onto the window's thread, and every wait is bounded by
 * WaitFor. The fixture is shared, so tests see the factories and money left by the tests that ran
 * before them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// One running game shared by every test in GameTests through IClassFixture, so factories and money
/// carry over between tests, whatever order they run in.
/// </summary>
public class Game {
    public readonly Form Window;
    public readonly string[] AtStart;
    /// <summary>
    /// Each distinct successive countdown text, each followed by ';', e.g. "Next payout in: 5;Next
    /// payout in: 4;".
    /// </summary>
    public string Countdown = "";

    public Game() {
        // Runs the FactoryGame entry point on a background thread so the constructor can go on
        // polling the window it opens.
        new Thread(() => Assembly.Load("FactoryGame").EntryPoint.Invoke(null, null)) { IsBackground = true }.Start();
        Window = GameTests.WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault());
        GameTests.WaitFor(() => Shown().Any(c => c.Text == "run"));
        // Snapshot of each control as text@left,top, with widthxheight added for non-buttons, e.g.
        // "run@100,100" or "@235,690 950x50".
        AtStart = Shown().Select(c => c.Text + "@" + c.Left + "," + c.Top + (c is Button ? "" : " " + c.Width + "x" + c.Height)).ToArray();
        // Records texts until the countdown has passed 1 and shows 5 again, so the constructor
        // returns right after a payout; a text equal to the last one recorded is not added twice.
        GameTests.WaitFor(() => {
            var text = Shown().Select(c => c.Text).FirstOrDefault(t => t.StartsWith("Next payout in: "));
            if (text != null && !Countdown.EndsWith(text + ";")) {
                Countdown += text + ";";
            }
            return Countdown.Contains("1;") && text == "Next payout in: 5";
        });
    }

    /// <summary>
    /// Reads the controls on the window's own thread through Invoke, as Windows Forms controls
    /// belong to the thread that created them.
    /// </summary>
    public Control[] Shown() { return (Control[])Window.Invoke((Func<Control[]>)(() => Window.Controls.Cast<Control>().ToArray())); }
}

public class GameTests : IClassFixture<Game> {
    private readonly Game game;

    public GameTests(Game game) { this.game = game; }

    /// <summary>
    /// Polls up to 3000 times at 10 ms intervals, about 30 seconds, and returns the first result
    /// other than default(T), which means true for bool and non-null for references; otherwise it
    /// throws TimeoutException.
    /// </summary>
    public static T WaitFor<T>(Func<T> value) {
        for (var tries = 0; tries < 3000; tries++) {
            var result = value();
            if (!Equals(result, default(T))) {
                return result;
            }
            Thread.Sleep(10);
        }
        throw new TimeoutException();
    }

    /// <summary>
    /// Clicks the one button with this caption on the UI thread; Single throws if none or several
    /// match.
    /// </summary>
    private void Click(string caption) { game.Window.Invoke((Action)game.Shown().OfType<Button>().Single(b => b.Text == caption).PerformClick); }

    private void Mouse(string handler, int x, int y) {
        // Calls the protected OnMouseMove or OnMouseDown of the window by reflection, which raises
        // its MouseMove or MouseDown event with x, y as client coordinates.
        var method = typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
        game.Window.Invoke((Action)(() => method.Invoke(game.Window, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) })));
    }

    private PictureBox[] Previews() { return game.Shown().OfType<PictureBox>().ToArray(); }

    /// <summary>
    /// Waits for exactly one preview picture at this location; SingleOrDefault throws if several
    /// stand there.
    /// </summary>
    private PictureBox Preview(int left, int top) { return WaitFor(() => Previews().SingleOrDefault(p => p.Location == new Point(left, top))); }

    /// <summary>
    /// Factories are taken to be the shown buttons that carry an image.
    /// </summary>
    private Button[] Factories() { return game.Shown().OfType<Button>().Where(b => b.Image != null).ToArray(); }

    /// <summary>
    /// Parses the "£" label, e.g. "£100000" gives 100000; null while no such label is shown.
    /// </summary>
    private int? Money() {
        var text = game.Shown().Select(c => c.Text).FirstOrDefault(t => t.StartsWith("£"));
        return text == null ? (int?)null : int.Parse(text.Substring(1));
    }

    /// <summary>
    /// A tick counts as passed once a "£" control other than the one first seen is shown.
    /// </summary>
    private void NextTick() {
        var shown = WaitFor(() => game.Shown().FirstOrDefault(c => c.Text.StartsWith("£")));
        WaitFor(() => game.Shown().Any(c => c != shown && c.Text.StartsWith("£")));
    }

    /// <summary>
    /// Buys a factory at mouse point x, y: first waits for the preview 21 pixels up and left of it.
    /// </summary>
    private void Buy(int x, int y) {
        Mouse("OnMouseMove", x, y);
        Preview(x - 21, y - 21);
        // Price grows by 20000 per factory already shown: with 2 factories, 100000 + 2 * 20000 =
        // 140000.
        var price = 100000 + Factories().Length * 20000;
        // A null Money() compares as false, so the wait goes on while no balance is shown.
        WaitFor(() => Money() >= price);
        NextTick();
        var money = Money();
        Mouse("OnMouseDown", x, y);
        WaitFor(() => Factories().Any(f => f.Location == new Point(x - 21, y - 21)));
        // The balance must drop by exactly the price from the value read just before the press.
        WaitFor(() => Money() == money - price);
    }

    /// <summary>
    /// Buys one factory at 200,150 only when none is shown, turning build mode on for the purchase
    /// and off again after it.
    /// </summary>
    private void HaveAFactory() {
        if (Factories().Length == 0) {
            Click("Build Factory");
            Buy(200, 150);
            Click("Build Factory");
        }
    }

    [Fact]
    public void StartShowsTheMapTheFrameAndTheButtonsOverIt() {
        // map.png beside the test assembly gives the expected client size and the pixel at
        // 600,300.
        var map = new Bitmap(Path.Combine(Path.GetDirectoryName(typeof(Game).Assembly.Location), "map.png"));
        Assert.Equal("The Factory Game", game.Window.Text);
        Assert.Equal(map.Size, game.Window.ClientSize);
        Assert.Equal(map.GetPixel(600, 300), game.Window.Invoke((Func<Color>)(() => ((Bitmap)game.Window.BackgroundImage).GetPixel(600, 300))));
        // Expected in Window.Controls order; the stub's BringToFront puts each new control at
        // index 0, so the list runs from newest to oldest.
        Assert.Equal(new[] {
            "run@100,100", "Next payout in: 5@290,700", "Demolish@1100,700", "Buy Ingredients@990,700", "£100000@410,700",
            "Build HQ@890,700", "Build Repair Facility@755,700", "Build Storage Facility@610,700", "Build Factory@515,700", "@235,690 950x50"
        }, game.AtStart);
    }

    [Fact]
    public void PayoutCountsDownThenAddsTenThousandPerFactory() {
        // Countdown from 5 to 1 then back to 5; a 0 step, if shown, is dropped before comparing.
        Assert.Equal("Next payout in: 5;Next payout in: 4;Next payout in: 3;Next payout in: 2;Next payout in: 1;Next payout in: 5;", game.Countdown.Replace("Next payout in: 0;", ""));
        HaveAFactory();
        // Between two detected ticks the balance must rise by 10000 per factory, e.g. by 20000
        // with 2 factories.
        NextTick();
        var money = Money();
        NextTick();
        Assert.Equal(money + Factories().Length * 10000, Money());
    }

    [Fact]
    public void BuildFactoryPreviewsAndBuysWhereTheMouseIsPressedUntilPressedAgain() {
        Click("Build Factory");
        Mouse("OnMouseMove", 300, 400);
        // The factory preview is 48x48 and sits at the mouse point less 21: 300,400 gives 279,379.
        Assert.Equal(new Size(48, 48), Preview(279, 379).Size);
        Buy(600, 300);
        Click("Build Factory");
        // Pressing Build Factory again must remove the preview.
        WaitFor(() => Previews().Length == 0);
        NextTick();
    }

    [Fact]
    public void BuildFactoryHoldsThePreviewOverTheBarAndRefusesWhileMoneyIsBelowPrice() {
        // 600,700 lies inside the bar at 235,690 sized 950x50.
        Mouse("OnMouseMove", 600, 700);
        Click("Build Factory");
        var preview = WaitFor(() => Previews().SingleOrDefault());
        NextTick();
        var held = preview.Location;
        // Moving within the bar must leave the preview where it was, not at 650-21, 710-21 =
        // 629,689.
        Mouse("OnMouseMove", 650, 710);
        NextTick();
        Assert.Equal(held, preview.Location);
        Assert.NotEqual(new Point(629, 689), held);
        Buy(700, 300);
        var bought = Factories().Length;
        // Right after a purchase, the next press is expected to buy nothing, which the factory
        // count after a tick confirms.
        Mouse("OnMouseMove", 800, 300);
        Preview(779, 279);
        Mouse("OnMouseDown", 800, 300);
        NextTick();
        Assert.Equal(bought, Factories().Length);
        Click("Build Factory");
    }

    [Fact]
    public void BuildStorageFacilityPreviewsTheElevatorUntilPressedAgain() {
        Click("Build Storage Facility");
        Mouse("OnMouseMove", 500, 300);
        // The storage preview is 20x20 at the mouse point less 10: 500,300 gives 490,290.
        Assert.Equal(new Size(20, 20), Preview(490, 290).Size);
        Click("Build Storage Facility");
        WaitFor(() => Previews().Length == 0);
    }

    [Fact]
    public void RunWritesEachFactoryPosition() {
        HaveAFactory();
        var output = new StringWriter();
        // The stub's TextWindow.WriteLine writes to Console, so redirecting Console captures what
        // run prints.
        Console.SetOut(output);
        Click("run");
        // One "xpos=..;ypos=..;   \n" line per factory, in reverse Controls order, so the oldest
        // factory comes first.
        var expected = string.Concat(Factories().Reverse().Select(f => "xpos=" + f.Left + ";ypos=" + f.Top + ";   \n"));
        // The output is compared once it has grown at least as long as the expected text.
        Assert.Equal(expected, WaitFor(() => output.ToString().Length >= expected.Length ? output.ToString() : null));
    }
}
