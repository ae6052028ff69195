// Namespaces that files of the first commit import but take nothing from.
namespace NORROVIO.CustomControls { }
namespace NORROVIO.Interfaces { }
namespace NORROVIO.DependencyServices { }
namespace NORROVIO.DependencyInterface { }
namespace NORROVIO.Statics { }
namespace NORROVIO.Localization { }
namespace NORROVIO.Messages { }
namespace NORROVIO.Extras { }
namespace NORROVIO.Views.Templates { }
namespace NORROVIO.Enum { }
namespace NORROVIO.Validations { }
namespace NORROVIO.Entities { }
namespace NORROVIO.Translate { }
