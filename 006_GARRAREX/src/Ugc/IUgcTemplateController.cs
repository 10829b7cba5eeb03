using Cysharp.Threading.Tasks;
using Ugc.Core;

namespace Ugc
{
	/// <summary>
	/// Fetches UGC templates by id for the item controller.
	/// </summary>
	public interface IUgcTemplateController
	{
		UniTask<TemplateVariant> FetchTemplate(string templateId);

		void Destroy();
	}
}
