// Namespaces that the scripts import and that hold no type of their own here.
namespace SuperProject { }
namespace Valvara.Data { }
namespace Achievements { }
