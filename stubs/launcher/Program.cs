// The start: plays the device's part for the app. It starts the activity marked MainLauncher on the
// Android stand-in, prints the screen and takes one command a line (see README); a crash ends it.
using Android.Widget;
using StandIn;

Device.Start(Device.MainLauncher(typeof(QuavoNia.Resource).Assembly));
Console.WriteLine(Device.Screen());
while (Device.Running && Console.ReadLine() is string line)
{
    var word = line.Trim().Split(' ', 3);
    var argument = line.Trim().Split(' ', 2).ElementAtOrDefault(1) ?? "";
    var view = Device.View(word.ElementAtOrDefault(1));
    var done = word[0] switch
    {
        "type" when view is TextView => Run(() => Device.Type(view, word.ElementAtOrDefault(2) ?? "")),
        "tap" or "check" when view != null => Run(() => Device.Tap(view)),
        "hold" when view != null => Run(() => Device.Hold(view)),
        "item" when view is ListView list && int.TryParse(word.ElementAtOrDefault(2), out var n) => Device.Item(list, n),
        "holditem" when view is ListView list && int.TryParse(word.ElementAtOrDefault(2), out var n) => Device.HoldItem(list, n),
        "menu" => Device.Menu(argument),
        "dialog" => Device.Press(argument),
        "camera" => Device.TakePhoto(argument),
        "back" => Run(Device.Back),
        "quit" => Run(() => Environment.Exit(0)),
        _ => false,
    };
    Console.WriteLine(done ? Device.Screen() : "? type ID TEXT | tap ID | hold ID | check ID | item LIST N | holditem LIST N | menu ID | dialog BUTTON TEXT | camera FILE | back | quit");
}

static bool Run(Action action)
{
    action();
    return true;
}
