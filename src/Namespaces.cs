// Namespaces the code imports although nothing it uses lives in them any more.
namespace VELTERELUtilities { }
namespace VELTEREL_DR { }
namespace VELTEREL_LS_LocalizationSystem { }
