using System;
using Microsoft.SmallBasic;
using Microsoft.SmallBasic.Library;

[System.CodeDom.Compiler.GeneratedCodeAttribute("sbmono", "0.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class _SmallBasicProgram {
    private static Microsoft.SmallBasic.Library.Primitive imagepath;
    private static Microsoft.SmallBasic.Library.Primitive image;
    private static Microsoft.SmallBasic.Library.Primitive width;
    private static Microsoft.SmallBasic.Library.Primitive height;
    private static Microsoft.SmallBasic.Library.Primitive money;
    private static Microsoft.SmallBasic.Library.Primitive cacao;
    private static Microsoft.SmallBasic.Library.Primitive milk;
    private static Microsoft.SmallBasic.Library.Primitive frame;
    private static Microsoft.SmallBasic.Library.Primitive bfactory;
    private static Microsoft.SmallBasic.Library.Primitive bstorage;
    private static Microsoft.SmallBasic.Library.Primitive brepair;
    private static Microsoft.SmallBasic.Library.Primitive bhq;
    private static Microsoft.SmallBasic.Library.Primitive moneybutt;
    private static Microsoft.SmallBasic.Library.Primitive buyingred;
    private static Microsoft.SmallBasic.Library.Primitive building;
    private static Microsoft.SmallBasic.Library.Primitive demolishbutt;
    private static Microsoft.SmallBasic.Library.Primitive nfact;
    private static Microsoft.SmallBasic.Library.Primitive tax;
    private static Microsoft.SmallBasic.Library.Primitive price;
    private static Microsoft.SmallBasic.Library.Primitive time;
    private static Microsoft.SmallBasic.Library.Primitive timebutt;
    private static Microsoft.SmallBasic.Library.Primitive runbutt;
    private static Microsoft.SmallBasic.Library.Primitive i;
    private static Microsoft.SmallBasic.Library.Primitive buildingitem;
    private static Microsoft.SmallBasic.Library.Primitive factory;
    private static Microsoft.SmallBasic.Library.Primitive xm1;
    private static Microsoft.SmallBasic.Library.Primitive ym1;
    private static Microsoft.SmallBasic.Library.Primitive pos;
    private static Microsoft.SmallBasic.Library.Primitive buttonclicked;
    private static Microsoft.SmallBasic.Library.Primitive factorywhere;
    private static Microsoft.SmallBasic.Library.Primitive xm;
    private static Microsoft.SmallBasic.Library.Primitive ym;
    [System.STAThreadAttribute()]
    internal static void _Main() {
        Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.BeginProgram();
        Microsoft.SmallBasic.Library.GraphicsWindow.@Title = "The Factory Game";
        imagepath = "map.png";
        image = Microsoft.SmallBasic.Library.ImageList.LoadImage(imagepath);
        width = Microsoft.SmallBasic.Library.ImageList.GetWidthOfImage(imagepath);
        height = Microsoft.SmallBasic.Library.ImageList.GetHeightOfImage(imagepath);
        Microsoft.SmallBasic.Library.GraphicsWindow.@Width = width;
        Microsoft.SmallBasic.Library.GraphicsWindow.@Height = height;
        Microsoft.SmallBasic.Library.GraphicsWindow.DrawImage(image, 0, 0);
        money = 100000;
        cacao = 10;
        milk = 10;
        frame = Microsoft.SmallBasic.Library.Shapes.AddRectangle(950, 50);
        Microsoft.SmallBasic.Library.Shapes.Move(frame, 235, 690);
        bfactory = Microsoft.SmallBasic.Library.Controls.AddButton("Build Factory", 515, 700);
        bstorage = Microsoft.SmallBasic.Library.Controls.AddButton("Build Storage Facility", 610, 700);
        brepair = Microsoft.SmallBasic.Library.Controls.AddButton("Build Repair Facility", 755, 700);
        bhq = Microsoft.SmallBasic.Library.Controls.AddButton("Build HQ", 890, 700);
        moneybutt = Microsoft.SmallBasic.Library.Controls.AddButton("£" + money, 410, 700);
        buyingred = Microsoft.SmallBasic.Library.Controls.AddButton("Buy Ingredients", 990, 700);
        building = "false";
        demolishbutt = Microsoft.SmallBasic.Library.Controls.AddButton("Demolish", 1100, 700);
        nfact = 0;
        tax = 5;
        price = 100000;
        Microsoft.SmallBasic.Library.Timer.@Interval = 300;
        time = 5;
        timebutt = Microsoft.SmallBasic.Library.Controls.AddButton("Next payout in: " + time, 290, 700);
        runbutt = Microsoft.SmallBasic.Library.Controls.AddButton("run", 100, 100);
        i = 1;
        Microsoft.SmallBasic.Library.Timer.Tick += new Microsoft.SmallBasic.Library.SmallBasicCallback(ontick);
        Microsoft.SmallBasic.Library.GraphicsWindow.MouseDown += new Microsoft.SmallBasic.Library.SmallBasicCallback(onmousedown);
        Microsoft.SmallBasic.Library.Controls.ButtonClicked += new Microsoft.SmallBasic.Library.SmallBasicCallback(clicked);
        Microsoft.SmallBasic.Library.TextWindow.PauseIfVisible();
        Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.EndProgram();
    }
    internal static void addmoney() {
        if ((time == 0)) {
            money = (money + (nfact * 10000));
            Microsoft.SmallBasic.Library.Controls.Remove(moneybutt);
            Microsoft.SmallBasic.Library.Controls.Remove(timebutt);
            time = 5;
            timebutt = Microsoft.SmallBasic.Library.Controls.AddButton("Next payout in: " + time, 290, 700);
            moneybutt = Microsoft.SmallBasic.Library.Controls.AddButton("£" + money, 410, 700);
        }
    }
    internal static void ontick() {
        Microsoft.SmallBasic.Library.Timer.Pause();
        time = (time - 1);
        Microsoft.SmallBasic.Library.Controls.Remove(timebutt);
        timebutt = Microsoft.SmallBasic.Library.Controls.AddButton("Next payout in: " + time, 290, 700);
        addmoney();
        Microsoft.SmallBasic.Library.Timer.Resume();
    }
    internal static void buildf() {
    }
    internal static void onmousedown() {
        if ((building == "true")) {
            if ((buildingitem == "factory")) {
                if ((money >= price)) {
                    nfact = (nfact + 1);
                    money = (money - price);
                    factory = Microsoft.SmallBasic.Library.Controls.AddButton("", xm1, ym1);
                    LitDev.LDShapes.SetImage(factory, "factory3.png");
                    pos = Microsoft.SmallBasic.Library.Primitive.SetArrayValue(Microsoft.SmallBasic.Library.Primitive.SetArrayValue(xm1, Microsoft.SmallBasic.Library.Primitive.GetArrayValue(pos, i), "xpos"), pos, i);
                    pos = Microsoft.SmallBasic.Library.Primitive.SetArrayValue(Microsoft.SmallBasic.Library.Primitive.SetArrayValue(ym1, Microsoft.SmallBasic.Library.Primitive.GetArrayValue(pos, i), "ypos"), pos, i);
                    i = (i + 1);
                    price = (100000 + (nfact * 20000));
                    Microsoft.SmallBasic.Library.Controls.Remove(moneybutt);
                    moneybutt = Microsoft.SmallBasic.Library.Controls.AddButton("£" + money, 410, 700);
                }
            }
        }
    }
    internal static void clicked() {
        buttonclicked = Microsoft.SmallBasic.Library.Controls.LastClickedButton;
        if ((buttonclicked == bfactory)) {
            buildfactory();
        }
        else {
            if ((buttonclicked == bstorage)) {
                buildstorage();
            }
            else {
                if ((buttonclicked == runbutt)) {
                    i = 1;
                    while ((i <= nfact)) {
                        Microsoft.SmallBasic.Library.TextWindow.WriteLine((Microsoft.SmallBasic.Library.Primitive.GetArrayValue(pos, i) + "   "));
                        i = (i + 1);
                    }
                }
            }
        }
    }
    internal static void buildfactory() {
        if ((building == "true")) {
            building = "false";
            Microsoft.SmallBasic.Library.Shapes.Remove(factorywhere);
        }
        else {
            if ((building == "false")) {
                factorywhere = Microsoft.SmallBasic.Library.Shapes.AddImage("factory3.png");
                LitDev.LDShapes.ReSize(factorywhere, 48, 48);
                xm = Microsoft.SmallBasic.Library.GraphicsWindow.MouseX;
                ym = Microsoft.SmallBasic.Library.GraphicsWindow.MouseY;
                building = "true";
                buildingitem = "factory";
                while ((building == "true")) {
                    ym = Microsoft.SmallBasic.Library.GraphicsWindow.MouseY;
                    if ((ym < 660)) {
                        xm1 = (Microsoft.SmallBasic.Library.GraphicsWindow.MouseX - 21);
                        ym1 = (Microsoft.SmallBasic.Library.GraphicsWindow.MouseY - 21);
                        Microsoft.SmallBasic.Library.Shapes.Move(factorywhere, xm1, ym1);
                    }
                    else {
                        Microsoft.SmallBasic.Library.Shapes.Move(factorywhere, xm1, ym1);
                    }
                }
            }
        }
    }
    internal static void buildstorage() {
        if ((building == "true")) {
            building = "false";
            Microsoft.SmallBasic.Library.Shapes.Remove(factorywhere);
        }
        else {
            if ((building == "false")) {
                factorywhere = Microsoft.SmallBasic.Library.Shapes.AddImage("Elevator1.PNG");
                xm = Microsoft.SmallBasic.Library.GraphicsWindow.MouseX;
                ym = Microsoft.SmallBasic.Library.GraphicsWindow.MouseY;
                building = "true";
                buildingitem = "storage";
                while ((building == "true")) {
                    ym = Microsoft.SmallBasic.Library.GraphicsWindow.MouseY;
                    if ((ym < 660)) {
                        xm1 = (Microsoft.SmallBasic.Library.GraphicsWindow.MouseX - 10);
                        ym1 = (Microsoft.SmallBasic.Library.GraphicsWindow.MouseY - 10);
                        Microsoft.SmallBasic.Library.Shapes.Move(factorywhere, xm1, ym1);
                    }
                    else {
                        Microsoft.SmallBasic.Library.Shapes.Move(factorywhere, xm1, ym1);
                    }
                }
            }
        }
    }
}
