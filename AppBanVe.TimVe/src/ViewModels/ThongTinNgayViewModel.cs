/*
 * Builds a six-month calendar for choosing a departure date, or a departure-to-return range when
 * Settings.IsKhuHoi was true at construction. OnNavigatedTo takes the dates sent by the home page,
 * then after a short delay fills ListWeek month by month: a header row followed by up to six rows
 * of DayModel cells, with selected, in-range and out-of-window days marked. Taps go to
 * OnChonNgayCommandExecuted, which moves the selection between DayModel instances and, in range
 * mode, switches the side being edited and calls UpdateBackgroundDateInRange. That method
 * recomputes the range and disabled flags on the UI thread. Apply goes back with ngaydi and, in
 * range mode, ngayve.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.TimVe.Services;
using Infra.Common.Form.Helpers;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace AppBanVe.TimVe.ViewModels
{
		public class ThongTinNgayViewModel : BaseViewModel
		{
				/// <summary>
				/// Sets the selectable window from midnight yesterday to the date six months from
				/// now. The two selected DayModel objects start empty, get their dates in
				/// OnNavigatedTo and are later replaced by the matching grid cells. _isKhuHoi is
				/// read from Settings here and is not changed anywhere else in this class.
				/// </summary>
				public ThongTinNgayViewModel(INavigationService navigationService,
						ITimVeDataService dataService) : base(navigationService)
				{
						_dataService = dataService;

						ChonNgayCommand = new DelegateCommand<object>(OnChonNgayCommandExecuted);
						SelectedApplyCommand = new DelegateCommand(OnSelectedApplyCommandExecuted);
						GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
						TapNgayDiCommand = new DelegateCommand(OnTapNgayDiCommandExecuted);
						TapNgayVeCommand = new DelegateCommand(OnTapNgayVeCommandExecuted);
						_listWeek = new ObservableCollection<WeekModel>();

						// InvariantCulture's FirstDayOfWeek is Sunday. InitDateByMonthWeek adds
						// one to it, so every week row starts on Monday.
						_culture = CultureInfo.InvariantCulture;

						_minimumDate = DateTime.Now.Date.AddDays(-1);
						_maximumDate = DateTime.Now.AddMonths(6).Date;
						_selectedDate = new DayModel();
						_selectedDateTo = new DayModel();

						_isKhuHoi = Settings.IsKhuHoi;
						_isChieuDi = true;
						_isLoading = true;
				}

				private CultureInfo _culture { get; set; }


				#region Properties
				public bool IsChieuDi
				{
						get => _isChieuDi;
						set => SetProperty(ref _isChieuDi, value, () => RaisePropertyChanged(nameof(IsChieuDi)));
				}

				/// <summary>
				/// Derived from _isChieuDi, so each place that changes _isChieuDi raises both
				/// IsChieuDi and IsChieuVe.
				/// </summary>
				public bool IsChieuVe
				{
						get => !_isChieuDi;
				}

				public float Opacity
				{
						get
						{
								if (_isKhuHoi)
								{
										return 1.0f;
								}
								else
								{
										return 0.5f;
								}

						}
				}

				private DayModel _selectedDate { get; set; }
				private DayModel _selectedDateTo { get; set; }
				private DateTime _minimumDate { get; set; }
				private DateTime _maximumDate { get; set; }
				private bool _isKhuHoi { get; set; }
				private bool _isLoading { get; set; }
				#endregion

				#region Get Set Properties
				public string TieuDeText
				{
						get
						{
								if (_isChieuDi)
								{
										return "Chọn ngày đi";
								}
								else
								{
										return "Chọn ngày về";
								}
						}
				}
				public string NgayDiText
				{
						get
						{
								if (_selectedDate != null)
								{
										return _selectedDate.Date.ToString("dd/MM/yyyy");
								}
								else
								{
										return "Chọn chiều đi";
								}
						}
				}

				public string NgayVeText
				{
						get
						{
								// A Date in year 1, the DateTime default, counts as no return date
								// and shows the placeholder text.
								if (_selectedDateTo != null && _selectedDateTo.Date.Year > 1)
								{
										return _selectedDateTo.Date.ToString("dd/MM/yyyy");
								}
								else
								{
										return "Chọn chiều về";
								}
						}
				}
				public ObservableCollection<WeekModel> ListWeek
				{
						get => _listWeek;
						set => SetProperty(ref _listWeek, value);
				}
				#endregion

				#region Func 
				public DelegateCommand GoBackCommand { get; }
				/// <summary>
				/// Goes back with no keys, so the home page keeps its current dates, because its
				/// OnNavigatedTo applies only the keys it receives.
				/// </summary>
				private async void OnBackCommandExecuted()
				{

						NavigationParameters navigationParams = new NavigationParameters();
						await _navigationService.GoBackAsync(navigationParams);
				}

				public DelegateCommand TapNgayDiCommand { get; }
				private void OnTapNgayDiCommandExecuted()
				{
						// Acts only in range mode, and only when the return side is being edited;
						// it switches editing to the departure side.
						if (_isKhuHoi && !_isChieuDi)
						{
								_isChieuDi = !_isChieuDi;
								UpdateBackgroundDateInRange();
								RaisePropertyChanged(nameof(NgayDiText));
								RaisePropertyChanged(nameof(NgayVeText));
								RaisePropertyChanged(nameof(IsChieuDi));
								RaisePropertyChanged(nameof(IsChieuVe));
								RaisePropertyChanged(nameof(TieuDeText));
								RaisePropertyChanged(nameof(Opacity));

								if (_selectedDate != null && _selectedDate.Date.Year > 1)
								{
										UpdateBackgroundDateInRange();
								}
						}
				}

				public DelegateCommand TapNgayVeCommand { get; }
				private void OnTapNgayVeCommandExecuted()
				{
						if (_isKhuHoi && _isChieuDi)
						{
								_isChieuDi = !_isChieuDi;
								RaisePropertyChanged(nameof(NgayDiText));
								RaisePropertyChanged(nameof(NgayVeText));
								RaisePropertyChanged(nameof(IsChieuDi));
								RaisePropertyChanged(nameof(IsChieuVe));
								RaisePropertyChanged(nameof(TieuDeText));
								RaisePropertyChanged(nameof(Opacity));

								if (_selectedDateTo != null && _selectedDateTo.Date.Year > 1)
								{
										UpdateBackgroundDateInRange();
								}
						}
				}

				public DelegateCommand SelectedApplyCommand { get; }
				/// <summary>
				/// In single-date mode only ngaydi is sent, so the home page keeps whatever return
				/// date it already had.
				/// </summary>
				private async void OnSelectedApplyCommandExecuted()
				{
						NavigationParameters navigationParams;

						if (_isKhuHoi)
						{
								navigationParams = new NavigationParameters();
								navigationParams.Add("ngaydi", _selectedDate.Date);
								navigationParams.Add("ngayve", _selectedDateTo.Date);
						}
						else
						{
								navigationParams = new NavigationParameters();
								navigationParams.Add("ngaydi", _selectedDate.Date);
						}

						await _navigationService.GoBackAsync(navigationParams);
				}

				public override async void OnNavigatedTo(INavigationParameters parameters)
				{
						// Dates are written into the placeholder DayModel objects. The departure
						// date falls back to today, and in range mode the return date falls back
						// to the departure date, which gives a one-day range.
						_isChieuDi = parameters.GetValue<bool>("ischieudi");
						var ngaydi = parameters.GetValue<DateTime?>("ngaydi");
						if (ngaydi.HasValue)
						{
								_selectedDate.Date = ngaydi.Value;
						}
						else
						{
								_selectedDate.Date = DateTime.Now.Date;
						}

						if (_isKhuHoi)
						{
								var ngayve = parameters.GetValue<DateTime?>("ngayve");
								if (ngayve.HasValue)
								{
										_selectedDateTo.Date = ngayve.Value;
								}
								else
								{
										_selectedDateTo.Date = _selectedDate.Date;
								}
						}

						RaisePropertyChanged(nameof(NgayDiText));
						RaisePropertyChanged(nameof(NgayVeText));
						RaisePropertyChanged(nameof(IsChieuDi));
						RaisePropertyChanged(nameof(IsChieuVe));
						RaisePropertyChanged(nameof(TieuDeText));
						RaisePropertyChanged(nameof(Opacity));

						// After a 150 ms wait, one grid is appended per month for the current
						// month and the five months after it.
						await Task.Delay(150);

						for (int i = 0; i < 6; i++)
						{
								InitDateByMonthWeek(DateTime.Now.AddMonths(i));
						}
				}

				public DelegateCommand<object> ChonNgayCommand { get; }
				/// <summary>
				/// Ignores null items, padding cells from neighbouring months and disabled days. In
				/// range mode the departure side and the return side follow different rules, shown
				/// in the examples below.
				/// </summary>
				public void OnChonNgayCommandExecuted(object item)
				{
						var dayModel = item as DayModel;

						if (dayModel != null && dayModel.IsThisMonth && !dayModel.IsDisabled)
						{
								if (!_isKhuHoi)
								{
										if (!dayModel.IsSelected)
										{
												_selectedDate.IsSelected = false;
												_selectedDate.RaiseObjChange();
												dayModel.IsSelected = true;
												_selectedDate = dayModel;
												_selectedDate.RaiseObjChange();
												RaisePropertyChanged(nameof(TieuDeText));
												RaisePropertyChanged(nameof(NgayDiText));
										}
								}
								else
								{
										if (_isChieuDi)
										{
												if (dayModel.Date != _selectedDate.Date)
												{
														dayModel.IsSelected = true;
														dayModel.RaiseObjChange();
														_selectedDate.IsSelected = false;
														_selectedDate.RaiseObjChange();

														_selectedDate = dayModel;
														_isChieuDi = !_isChieuDi;
														// If the new departure is later than the return,
														// both ends move to the tapped day. For example,
														// with a range of the 10th to the 15th, tapping the
														// 20th on the departure side gives the 20th to the
														// 20th, and editing continues on the return side.
														if (_selectedDate.Date > _selectedDateTo.Date)
														{
																_selectedDateTo.IsSelected = false;
																_selectedDateTo.RaiseObjChange();
																_selectedDateTo = dayModel;
														}

														UpdateBackgroundDateInRange();
												}
										}
										else
										{
												if (dayModel.Date != _selectedDateTo.Date)
												{
														dayModel.IsSelected = true;
														dayModel.RaiseObjChange();
														// The old return cell keeps its mark when it shares
														// the departure date, so a one-day range does not
														// lose its only highlighted cell.
														if (_selectedDateTo.Date != _selectedDate.Date)
														{
																_selectedDateTo.IsSelected = false;
																_selectedDateTo.RaiseObjChange();
														}
														_selectedDateTo = dayModel;

														// A return date earlier than the departure moves
														// both ends. For example, with a range of the 10th
														// to the 15th, tapping the 8th on the return side
														// gives the 8th to the 8th. Otherwise the departure
														// cell is marked selected again.
														if (_selectedDateTo.Date < _selectedDate.Date)
														{
																_selectedDate.IsSelected = false;
																_selectedDate.RaiseObjChange();
																_selectedDate = dayModel;
														}
														else
														{
																_selectedDate.IsSelected = true;
																_selectedDate.RaiseObjChange();
														}

														UpdateBackgroundDateInRange();
												}
										}

										RaisePropertyChanged(nameof(NgayDiText));
										RaisePropertyChanged(nameof(NgayVeText));
										RaisePropertyChanged(nameof(IsChieuDi));
										RaisePropertyChanged(nameof(IsChieuVe));
										RaisePropertyChanged(nameof(TieuDeText));
										RaisePropertyChanged(nameof(Opacity));
										RaisePropertyChanged(nameof(TieuDeText));
								}
						}
				}
				#endregion

				/// <summary>
				/// Adds a header row of type weektext, then walks 42 cells (six rows of seven)
				/// starting from the Monday on or before day 1 of the month. A row is added to
				/// ListWeek each time seven cells are filled.
				/// </summary>
				private void InitDateByMonthWeek(DateTime dt)
				{
						_listWeek.Add(new WeekModel
						{
								Month = dt.Month,
								Year = dt.Year,
								Type = "weektext",
						});

						var week = new WeekModel
						{
								Month = dt.Month,
								Year = dt.Year,
								Type = "weekday",
								ListDate = new List<DayModel>(),
						};

						var firstDateOfMonth = new DateTime(dt.Year, dt.Month, 1);
						// Worked values: a month whose day 1 is a Wednesday gives 0 + 1 - 3 = -2,
						// so the grid starts on the Monday two days earlier. Day 1 on a Monday
						// gives 0, so the grid starts on day 1 itself. Day 1 on a Sunday gives 1,
						// which becomes -6, so the grid starts on the previous Monday.
						int iStart = (int)_culture.DateTimeFormat.FirstDayOfWeek + 1 - (int)firstDateOfMonth.DayOfWeek;
						if (iStart > 0)
								iStart -= 7;
						int su = 0;
						int count = 0;

						var flagShow = true;
						for (int i = 1; i <= 42; i++)
						{
								su++;
								count++;
								var itemDay = firstDateOfMonth.AddDays(iStart++);

								var day = new DayModel();
								day.IsVisible = flagShow;
								day.DayViewSize = flagShow ? 50 : 0;
								day.Date = itemDay.Date;
								day.IsThisMonth = itemDay.Month == firstDateOfMonth.Month;
								// Disables days outside the constructor's window: earlier than
								// midnight yesterday or later than six months from now.
								day.IsDisabled = itemDay < _minimumDate || itemDay > _maximumDate;
								int nam = 0;
								new VietnameseCalendar();
								VietnameseCalendar.FromDateTime(day.Date, out int amDuong, out int ngay, out int thang, out nam);
								if (nam != 0 && thang >= nam)
										thang--;
								// LunarDateText shows thang/ngay when thang is 1 and only ngay
								// otherwise. Any exception here leaves the text unset.
								try
								{
										day.LunarDateText = thang == 1 ? thang.ToString() + "/" + ngay.ToString() :
												ngay.ToString();
								}
								catch (Exception ex)
								{
								}

								// In range mode, any cell whose date matches either end becomes
								// the tracked instance, including padding cells. In single mode
								// only a cell of the month itself does. Cells strictly between the
								// two ends are flagged as in range.
								if (_isKhuHoi)
								{
										if (itemDay == _selectedDate.Date)
										{
												_selectedDate = day;
												day.IsSelected = true;
										}
										else if (itemDay == _selectedDateTo.Date)
										{
												_selectedDateTo = day;
												day.IsSelected = true;
										}

										if (day.IsThisMonth && itemDay > _selectedDate.Date && itemDay < _selectedDateTo.Date)
										{
												day.IsDateRange = true;
										}
								}
								else
								{
										day.IsSelected = itemDay == _selectedDate.Date;
										if (day.IsSelected && day.IsThisMonth)
										{
												_selectedDate = day;
										}
								}

								// Cell 36 is the first cell of the sixth row. If it already
								// belongs to the next month, it and every cell after it are hidden
								// with zero size. The row-adding check then leaves that sixth row
								// out.
								if (su == 36)
								{
										if (day.Date.Month != firstDateOfMonth.Month)
										{
												flagShow = false;
												day.IsVisible = flagShow;
												day.DayViewSize = 0;
										}
								}
								week.ListDate.Add(day);

								if (count == 7)
								{
										//skip last 2 empty
										if (week.ListDate[0].IsVisible || week.ListDate[6].IsVisible)
												_listWeek.Add(week);

										week = new WeekModel
										{
												Month = dt.Month,
												Year = dt.Year,
												Type = "weekday",
												ListDate = new List<DayModel>(),
										};
										count = 0;
								}
						}
				}

				/// <summary>
				/// Runs only in range mode and only over cells of the displayed month. It clears
				/// stale selection marks, flags cells strictly between the two ends as in range,
				/// and recomputes disabled days. When the departure side is being edited, days
				/// after the return are disabled, and days on or before the departure that are
				/// today or later are enabled again. When the return side is being edited, days
				/// before the departure are disabled, and disabled days after the return are
				/// enabled again.
				/// </summary>
				public Task UpdateBackgroundDateInRange()
				{
						// Runs on the main thread and is not awaited by callers; property
						// changes on the day models are raised from that thread.
						return Device.InvokeOnMainThreadAsync(() =>
						{
								if (_isKhuHoi)
								{
										foreach (var item in _listWeek)
										{
												if (item.ListDate != null)
												{
														foreach (var day in item.ListDate)
														{
																if (day.IsThisMonth)
																{
																		if (day.IsSelected && _selectedDate.Date != day.Date && day.Date != _selectedDateTo.Date)
																		{
																				day.IsSelected = false;
																		}

																		if (_selectedDate.Date < day.Date && day.Date < _selectedDateTo.Date)
																		{
																				day.IsDateRange = true;
																				day.RaiseObjChange();
																		}
																		else
																		{
																				if (_isChieuDi)
																				{
																						if (_selectedDateTo.Date < day.Date)
																						{
																								day.IsDisabled = true;
																						}
																						else if (day.IsDisabled && _selectedDate.Date >= day.Date)
																						{
																								if (day.Date >= DateTime.Now.Date)
																								{
																										day.IsDisabled = false;
																								}
																						}
																				}
																				else
																				{
																						if (_selectedDate.Date > day.Date)
																						{
																								day.IsDisabled = true;
																						}
																						if (day.IsDisabled && _selectedDateTo.Date < day.Date)
																						{
																								day.IsDisabled = false;
																						}
																				}
																				day.IsDateRange = false;
																				day.RaiseObjChange();
																		}
																}
														}
												}
										}
								}
						});
				}

				private ITimVeDataService _dataService;
				private bool _isChieuDi;
				private ObservableCollection<WeekModel> _listWeek;
		}
}
