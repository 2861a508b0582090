// Stand-in for a library that GameManager imports and uses nothing of.
namespace Extensions { }
