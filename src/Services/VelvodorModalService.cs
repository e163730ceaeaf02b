/*
 * Opens a modal by raising ModalRequested with the request and a completion source; the returned
 * task ends only when a handler completes that source.
 */
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;

namespace ZenlaNia.Core.ContentManagement.Client.Services;

public class VelvodorModalService : IVelvodorModalService {
	public async Task<ModalResult> Open(ModalRequest request) {
		var tcs = new TaskCompletionSource<ModalResult>();

		ModalRequested?.Invoke(this, new ModalRequestSource { Request = request, Source = tcs });

		return await tcs.Task;
	}

	public event EventHandler<ModalRequestSource> ModalRequested;
}
