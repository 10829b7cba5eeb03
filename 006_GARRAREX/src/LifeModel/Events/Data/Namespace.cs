// FtueProxyComponent aliases this namespace (Data) and uses nothing of it: the declaration keeps
// the using directive valid.
namespace LifeModel.Events.Data
{
}
