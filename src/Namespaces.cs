// Namespaces that the code files import and need nothing from.
namespace CommunicationController { }
namespace ModelHandler { }
namespace CommonInterface.Structures { }
namespace CommonInterface.Constants { }
namespace common_interface { }
namespace cfsapphandler { }
namespace CommonError { }
namespace CommonLib { }
namespace CommonLib.Controller { }
namespace CommonLib.CommonMmcError { }
namespace modelhandler { }
namespace cptags { }
