// Stand-in for the installer's updater program, which is not in this repository. An update is
// available when a file update.txt lies beside it, naming the update it would install.
//   /justcheck: exits 1 when an update is available, else 0.
//   /checknow:  prints what it would install, or that there is nothing to install.
var update = Path.Combine(AppContext.BaseDirectory, "update.txt");
var available = File.Exists(update);

if (args.Contains("/justcheck")) return available ? 1 : 0;
if (args.Contains("/checknow"))
    Console.WriteLine(available ? $"Would install: {File.ReadAllText(update).Trim()}" : "There is nothing to install.");
return 0;
