// Imported by several scripts; holds no types.
namespace AssemblyCSharp {
}
