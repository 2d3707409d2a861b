// Namespaces that existing files import but that hold no type; declaring them lets those using
// directives compile.
namespace Dorribex.Services.Core.Connection { }
namespace Dorribex.Services.QualityControl { }
namespace Dorribex.Userware { }
namespace Dorribex.Services.About { }
namespace Dorribex.Services.Controllers.Assign { }
namespace Dorribex.Services.Views.Common { }
