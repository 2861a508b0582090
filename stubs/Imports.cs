// Stand-in for two libraries that GameManager imports and uses nothing of.
namespace Quavevex.CSharp { }
namespace Extensions { }
