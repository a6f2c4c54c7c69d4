#:project ../src/FinsLibUDPForCSHarp.csproj
// Writes two values to the controller at args[0]:args[1] and reads them back.
using var plc = new CFinsLibUDPForCSHarp();
if (!plc.init(args[0], int.Parse(args[1]), 2)) {
  Console.WriteLine($"nothing answered at {args[0]}:{args[1]}");
  return;
}
plc.SetSingleRegDataInt(100, -1234);
plc.SetSingleRegDataFloat(102, 3.25f);
Console.WriteLine($"D100 = {plc.GetSingleRegDataInt(100)}, D102 = {plc.GetSingleRegDataFloat(102)}");
