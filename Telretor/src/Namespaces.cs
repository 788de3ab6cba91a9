namespace Telretor.Objects { }
namespace Telretor.Utilities { }
