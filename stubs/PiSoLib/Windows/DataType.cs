// Stands in for the maker's PiSoLib library: registry value types, numbered as RegistryValueKind.
namespace PiSoLib.Windows {
    public enum DataType {
        REG_BINARY = 3,
        DWord = 4
    }
}
