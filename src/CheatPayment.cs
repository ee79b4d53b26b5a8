/*
 * Cheat that reads the Payment flux record into TotalPayment and LastPaymentTime arguments and
 * writes edited values back through the data manager.
 */
using com.calnero.managers.cheatManager;

using FluxCore.Adaptors;
using FluxCore.DataGenerator;

using Zenject;

public class CheatPayment : BaseCheat
{
	#region Zenject
	[Inject] private DataManager _dataManager;
	#endregion

	#region Public Methods
	public override void ApplyCheat()
	{
		FluxPaymentData data = _dataManager.GetFluxData<FluxPaymentData>("Payment");
		int? totalPayment = CheatArgumentHelper.GetIntArgument(this, "TotalPayment");
		// A field left without a value keeps its stored number; the record is then synced once
		// with both fields.
		if (totalPayment.HasValue)
		{
			data.TotalPayment = totalPayment.Value;
		}
		int? lastPaymentTime = CheatArgumentHelper.GetIntArgument(this, "LastPaymentTime");
		if (lastPaymentTime.HasValue)
		{
			data.LastPaymentTime = lastPaymentTime.Value;
		}
		_dataManager.SyncFluxData("Payment", data, false);
	}

	public override void Prepare()
	{
		FluxPaymentData data = _dataManager.GetFluxData<FluxPaymentData>("Payment");
		CheatArgumentHelper.SetIntArgument(this, "TotalPayment", data.TotalPayment);
		CheatArgumentHelper.SetIntArgument(this, "LastPaymentTime", data.LastPaymentTime);
		// When a last payment time is set, an extra info line shows it as a date in the RFC 1123
		// "R" format.
		if (data.LastPaymentTime > 0)
		{
			CheatArgumentHelper.SetInfo(this, "LastPaymentTime", TimeUtils.SecondsToDateTime(data.LastPaymentTime).ToString("R"));
		}
	}
	#endregion
}
