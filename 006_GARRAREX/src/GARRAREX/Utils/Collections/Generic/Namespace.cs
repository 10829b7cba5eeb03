// ClientProxyComponent imports this namespace and uses nothing of it: the declaration keeps the
// using directive valid.
namespace GARRAREX.Utils.Collections.Generic
{
}
