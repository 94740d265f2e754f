// Namespaces that old `using` lines name; nothing in them is used.
namespace JalvoDex.Model.Entity { }
