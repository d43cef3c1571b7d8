/*
 * Builds a DialogService whose locator pairs each view-model type with the WPF view that displays
 * it. Create makes a fresh DialogTypeLocator, RegisterDialogs fills it with one call per pair, and
 * only then is the locator passed to the DialogService constructor. Full application windows go
 * through RegisterWindow. Other dialogs go through RegisterSwiftDialog, which can also take a
 * width and height. Many imported namespaces define classes with the same names, so many
 * registrations spell out part of the namespace to tell them apart.
 */
using Valnevia.Swift.MvvmDialogs;
using Valnevia.Swift.MvvmDialogs.DialogTypeLocators;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.ViewModel.Area.Loading;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.Interfaces.ZigBee;
using Valnevia.Swift.ViewModel.Dialogs;
using Valnevia.Swift.ViewModel.Dialogs.AuthLists;
using Valnevia.Swift.ViewModel.Dialogs.Common;
using Valnevia.Swift.ViewModel.Dialogs.Common.AddChannel;
using Valnevia.Swift.ViewModel.Dialogs.Common.Linux;
using Valnevia.Swift.ViewModel.Dialogs.DisplayConfig;
using Valnevia.Swift.ViewModel.Dialogs.GSMSchedule;
using Valnevia.Swift.ViewModel.Dialogs.IecEditor;
using Valnevia.Swift.ViewModel.Dialogs.IecEditor.DI;
using Valnevia.Swift.ViewModel.Dialogs.IecEditor.Meters;
using Valnevia.Swift.ViewModel.Dialogs.IecEditor.Thresholds;
using Valnevia.Swift.ViewModel.Dialogs.Licensing;
using Valnevia.Swift.ViewModel.Dialogs.MeterList;
using Valnevia.Swift.ViewModel.Dialogs.PeakHours;
using Valnevia.Swift.ViewModel.Dialogs.PeakHours.SpecialDays;
using Valnevia.Swift.ViewModel.Dialogs.PlcRegistration;
using Valnevia.Swift.ViewModel.Dialogs.PollMask.Current;
using Valnevia.Swift.ViewModel.Dialogs.PollMask.DiDo;
using Valnevia.Swift.ViewModel.Dialogs.PollMask.Generic;
using Valnevia.Swift.ViewModel.Dialogs.PollMask.Quallity;
using Valnevia.Swift.ViewModel.Dialogs.PowerQualityReport;
using Valnevia.Swift.ViewModel.Dialogs.Reports.AdjustmentProtocol;
using Valnevia.Swift.ViewModel.Dialogs.Reports.VerifyingProtocol;
using Valnevia.Swift.ViewModel.Dialogs.RfScanning;
using Valnevia.Swift.ViewModel.Dialogs.Routing;
using Valnevia.Swift.ViewModel.Dialogs.Schedule.Relay;
using Valnevia.Swift.ViewModel.Dialogs.Service;
using Valnevia.Swift.ViewModel.Dialogs.SpecialDays;
using Valnevia.Swift.ViewModel.Dialogs.SpodesSecuritySettings;
using Valnevia.Swift.ViewModel.Dialogs.Tariffs;
using Valnevia.Swift.ViewModel.Dialogs.Tariffs.C03B;
using Valnevia.Swift.ViewModel.Dialogs.WhiteList;
using Valnevia.Swift.ViewModel.Dialogs.WhiteListElehant;

using Valnevia.Swift.ViewModel.Base.Devices.Parameters.Uspd;

using Valnevia.Swift.Wpf.View.Dialogs.Tariffs;
using Valnevia.Swift.Wpf.View.Dialogs.SpecialDays;
using Valnevia.Swift.Wpf.View.Dialogs.DisplayConfig;
using Valnevia.Swift.Wpf.View.Dialogs.Iec;
using Valnevia.Swift.Wpf.View.Dialogs.PollMask.Generic;
using Valnevia.Swift.Wpf.View.Dialogs.PollMask.Quallity;
using Valnevia.Swift.Wpf.View.Dialogs.PollMask.Current;
using Valnevia.Swift.Wpf.View.Dialogs.PollMask.DiDo;
using Valnevia.Swift.Wpf.View.Dialogs.Schedule.Relay;
using Valnevia.Swift.Wpf.View.Dialogs.GSMSchedule;
using Valnevia.Swift.Wpf.View.Dialogs.PeakHours;

using Valnevia.Swift.Wpf.View.Loading;
using Valnevia.Swift.Wpf.View.Work.ChannelParameters;
using Valnevia.Swift.Wpf.View.Work.Configuration.Parameters.Interfaces.ZigBee;

using Valnevia.Swift.Wpf.View.Work.Configuration.Parameters.Uspd;
using Valnevia.Swift.Wpf.View.Dialogs.WhiteList;
using Valnevia.Swift.Wpf.View.Dialogs.MeterList;
using Valnevia.Swift.Wpf.View.Dialogs.Routing;
using Valnevia.Swift.Wpf.View.Dialogs.PlcRegistration;
using Valnevia.Swift.Wpf.View.Dialogs.AuthLists;
using Valnevia.Swift.Wpf.View.Dialogs.Common;
using Valnevia.Swift.Wpf.View.Dialogs.Common.AddChannel;
using Valnevia.Swift.Wpf.View.Dialogs.Common.Linux;
using Valnevia.Swift.Wpf.View.Dialogs.Licensing;
using Valnevia.Swift.Wpf.View.Dialogs.Reports.EPC;
using Valnevia.Swift.Wpf.View.Dialogs.RfScanning;
using Valnevia.Swift.Wpf.View.Dialogs.Reports.VerifyingProtocol;
using Valnevia.Swift.Wpf.View.Dialogs.Reports.AdjustmentProtocol;
using Valnevia.Swift.Wpf.View.Dialogs.Service;
using Valnevia.Swift.Wpf.View.Dialogs.SpodesSecuritySettings;
using Valnevia.Swift.Wpf.View.Dialogs.WhiteListElehant;
using Valnevia.Swift.LogViewer;
using Valnevia.Swift.Wpf.View;

namespace Valnevia.Swift.Wpf;

/// <summary>
/// Класс фабричного метода для создания и регистрации типов окон и диалогов в сервисе диалогов.
/// Обеспечивает связь между ViewModel-типами и их представлениями (View) для отображения в интерфейсе.
/// </summary>
internal static class DialogServiceCreator
{
    /// <summary>
    /// Метод создает новый сервис диалогов, используя DialogTypeLocator для регистрации типов ViewModel и соответствующих View.
    /// </summary>
    /// <remarks>Метод инстанцирует локатор типов диалогов и регистрирует все необходимые типы окон и диалогов в приложении. Это позволяет сервису диалогов корректно определять тип представления по заданной модели во время выполнения.</remarks>
    /// <returns>Возвращает новый экземпляр <see cref="DialogService" />, инициализированный с локатором типов диалогов.</returns>
    public static DialogService Create()
    {
        // The locator is a local created on each call, so every call to Create gives an
        // independent service with its own full set of registrations and no state shared between
        // them.
        var locator = new DialogTypeLocator();
        // Every pair is added before the service is constructed on the next step, so the returned
        // service never holds a partly filled locator.
        RegisterDialogs(locator);

        // The service wraps the same locator instance that RegisterDialogs has just filled; it
        // receives no other view-to-model information here.
        return new DialogService(locator);
    }

    /// <summary>
    /// Регистрирует соответствия между типами ViewModel и типами View в указанном DialogTypeLocator.
    /// </summary>
    /// <remarks>Используйте этот метод для явного сопоставления типов представления и моделей просмотра в рамках инициализации, что необходимо для корректной работы компонента диалога и строил MVVM-окружения. Метод должен вызываться до загрузки или отображения любых соответствующих диалогов.</remarks>
    /// <param name="locator">Объект DialogTypeLocator, используемый для регистрации типов диалогов и их представлений.</param>
    private static void RegisterDialogs(DialogTypeLocator locator)
    {
        // RegisterWindow never takes size arguments in the calls shown, unlike RegisterSwiftDialog
        // below.
        locator.RegisterWindow<SelectWorkModeViewModel, SelectWorkModeWindow>();
        locator.RegisterWindow<AppLoadingViewModel, AppLoadingWindow>();
        locator.RegisterWindow<MainViewModel, MainWindow>();

        // With no arguments this dialog gets whatever defaults the optional parameters of
        // RegisterSwiftDialog supply.
        locator.RegisterSwiftDialog<LongOperationViewModel, LongOperationView>();
        
        // This is the only call that passes arguments by position: null, null, then 500. If the
        // parameters of RegisterSwiftDialog are reordered, the meaning of 500 here changes, while
        // the named-argument calls elsewhere keep binding correctly.
        locator.RegisterSwiftDialog<ResetToFactorySettingsViewModel, ResetToFactorySettingsView>(null, null, 500);
        locator.RegisterSwiftDialog<SetTimeViewModel, SetTimeView>();

        locator.RegisterSwiftDialog<AboutSwiftViewModel, AboutSwiftView>();
        // The view name does not echo the view-model name. The explicit type pair is what links
        // them, so the two names need not match.
        locator.RegisterSwiftDialog<ChangeProfileStructureViewModel, RewriteIntervalProfleStructure>();

        locator.RegisterSwiftDialog<ClearDataViewModel, ClearDataView>();

        locator.RegisterSwiftDialog<AskStringViewModel, AskStringView>();
        locator.RegisterSwiftDialog<AddChannelViewModel, AddChannelView>();
        locator.RegisterSwiftDialog<AddDeviceViewModel, AddDeviceView>();
        locator.RegisterSwiftDialog<RenameViewModel, RenameView>();
        // Named arguments must match the parameter spelling exactly, with a lower-case w in
        // widthDialog and an upper-case H in HeightDialog. Any other spelling fails to compile.
        locator.RegisterSwiftDialog<AddFromCommunicatorViewModel, AddFromCommunicatorView>(widthDialog: 400, HeightDialog: 200);
        locator.RegisterSwiftDialog<AskIntegerViewModel, AskIntegerView>();
        locator.RegisterSwiftDialog<AddSeveralDevicesViewModel, AddSeveralDevicesView>(widthDialog: 700, HeightDialog: 350);

        // Because the file sits in namespace Valnevia.Swift.Wpf, the ViewModel prefix resolves to
        // Valnevia.Swift.ViewModel and the View prefix to Valnevia.Swift.Wpf.View. The prefix is
        // needed because RepositoryViewModel also exists in ViewModel.Dialogs.IecEditor (see the
        // IecEditor registration), and with both namespaces imported a bare name would be
        // ambiguous.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.Tariffs.RepositoryViewModel, View.Dialogs.Tariffs.RepoView>(widthDialog: 1150, HeightDialog: 550);
        // This editor opens at 750×400. The C03B editor on the next lines reuses the same view at
        // a different size.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.Tariffs.EditorViewModel, View.Dialogs.Tariffs.PreviewCalendarView>(widthDialog: 750, HeightDialog: 400);

        // The C03B repository reuses the same RepoView and the same 1150×550 size as the plain
        // tariff repository. One view type can serve several view-models because each registration
        // is its own pair.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.Tariffs.C03B.RepoViewModel, View.Dialogs.Tariffs.RepoView>(widthDialog: 1150, HeightDialog: 550);
        // This editor shares PreviewCalendarView with the plain tariff editor but opens 1420 wide
        // instead of 750. The size comes from this registration, not from the view.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.Tariffs.C03B.EditorViewModel, View.Dialogs.Tariffs.PreviewCalendarView>(widthDialog: 1420, HeightDialog: 400);

        locator.RegisterSwiftDialog<ViewModel.Dialogs.SpecialDays.RepoViewModel, View.Dialogs.SpecialDays.RepoView>(widthDialog: 1200, HeightDialog: 650);
        // The special-days editor is taller than it is wide (500×600), unlike the wide repository
        // above it.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.SpecialDays.EditorViewModel, View.Dialogs.SpecialDays.SpecialDaysViewerView>(widthDialog: 500, HeightDialog: 600);

        locator.RegisterSwiftDialog<ViewModel.Dialogs.DisplayConfig.EditorViewModel, View.Dialogs.DisplayConfig.PreviewSelectedIndicators>(widthDialog: 380, HeightDialog: 440);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.DisplayConfig.RepoViewModel, View.Dialogs.DisplayConfig.RepoView>(widthDialog: 1100, HeightDialog: 565);
        // The DisplayConfig.C03B namespace has no using directive, so these view-models are
        // reached only through the ViewModel prefix. They reuse the plain DisplayConfig views and
        // sizes.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.DisplayConfig.C03B.RepoViewModel, View.Dialogs.DisplayConfig.RepoView>(widthDialog: 1100, HeightDialog: 565);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.DisplayConfig.C03B.EditorViewModel, View.Dialogs.DisplayConfig.PreviewSelectedIndicators>(widthDialog: 380, HeightDialog: 440);

        //dialogs for year schedule
        locator.RegisterSwiftDialog<YearSchedulesRepositoryViewModel, YearSchedulesRepositoryView>(widthDialog: 820, HeightDialog: 530);
        // Three of the year-schedule dialogs are given sizes. The generator on the next line uses
        // the defaults.
        locator.RegisterSwiftDialog<YearScheduleViewModel, PreviewYearScheduleView>(widthDialog: 570, HeightDialog: 400);
        locator.RegisterSwiftDialog<YearScheduleGeneratorViewModel, YearScheduleGeneratorView>();
        locator.RegisterSwiftDialog<YearScheduleErrorsViewModel, YearScheduleErrorsView>(widthDialog: 700, HeightDialog: 400);

        // The GSM schedule editor is one of the smallest sized dialogs (382×265), while its
        // repository opens at 744×400.
        locator.RegisterSwiftDialog<GSMScheduleRepoViewModel, GSMScheduleRepoView>(widthDialog: 744, HeightDialog: 400);
        locator.RegisterSwiftDialog<GSMScheduleEditorViewModel, GSMScheduleEditorView>(widthDialog: 382, HeightDialog: 265);

        // This editor and the meter-list editor on the next line share the 400×630 size but use
        // separate views.
        locator.RegisterSwiftDialog<UInt16ListOfPollingEditorViewModel, PollingTableEditorView>(widthDialog: 400, HeightDialog: 630);
        locator.RegisterSwiftDialog<MeterListEditorViewModel, MeterListEditorView>(widthDialog: 400, HeightDialog: 630);
        
        // From here most repository and editor pairs follow one layout: the repository at 1200×650
        // and its editor at 500×600, 750×500 or 800×600/540.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.WhiteList.RepoViewModel, View.Dialogs.WhiteList.RepoView>(widthDialog: 1200, HeightDialog: 650);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.WhiteList.EditorViewModel, View.Dialogs.WhiteList.EditorView>(widthDialog: 500, HeightDialog: 600);

        locator.RegisterSwiftDialog<ViewModel.Dialogs.MeterList.RepoViewModel, View.Dialogs.MeterList.RepoView>(widthDialog: 1200, HeightDialog: 650);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.MeterList.EditorViewModel, View.Dialogs.MeterList.EditorView>(widthDialog: 500, HeightDialog: 600);

        locator.RegisterSwiftDialog<ViewModel.Dialogs.Routing.RepoViewModel, View.Dialogs.Routing.RepoView>(widthDialog: 1200, HeightDialog: 650);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.Routing.EditorViewModel, View.Dialogs.Routing.EditorView>(widthDialog: 500, HeightDialog: 600);

        // Here the view names are unique among the imports and can stay short, but the view-model
        // names still need their namespace path.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.IecEditor.RepositoryViewModel, IecRepositoryView>(widthDialog: 1200, HeightDialog: 660);
        // ThresholdsEditorView is sized wider (1024×580) than the other IecEditor editors, which
        // use 500×600.
        locator.RegisterSwiftDialog<ThresholdsEditorViewModel, ThresholdsEditorView>(widthDialog: 1024, HeightDialog: 580);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.IecEditor.Meters.EditorViewModel, MeterPollListEditor>(widthDialog: 500, HeightDialog: 600);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.IecEditor.DI.EditorViewModel, DIPollingListEditorView>(widthDialog: 500, HeightDialog: 600);

        //Глубина опроса
        locator.RegisterSwiftDialog<ViewModel.Dialogs.PollMask.Generic.RepoViewModel, View.Dialogs.PollMask.Generic.RepoView>(widthDialog: 1200, HeightDialog: 650);
        // The Generic and Quallity editors are 600 tall. The Current and DiDo editors below are
        // 540 tall; the width of 800 is the same for all four.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.PollMask.Generic.EditorViewModel, View.Dialogs.PollMask.Generic.EditorView>(widthDialog: 800, HeightDialog: 600);

        locator.RegisterSwiftDialog<ViewModel.Dialogs.PollMask.Quallity.RepoViewModel, View.Dialogs.PollMask.Quallity.RepoView>(widthDialog: 1200, HeightDialog: 650);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.PollMask.Quallity.EditorViewModel, View.Dialogs.PollMask.Quallity.EditorView>(widthDialog: 800, HeightDialog: 600);

        locator.RegisterSwiftDialog<ViewModel.Dialogs.PollMask.Current.RepoViewModel, View.Dialogs.PollMask.Current.RepoView>(widthDialog: 1200, HeightDialog: 650);
        // Current and DiDo each have their own editor view, even though they are registered with
        // the same 800×540 size.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.PollMask.Current.EditorViewModel, View.Dialogs.PollMask.Current.EditorView>(widthDialog: 800, HeightDialog: 540);

        locator.RegisterSwiftDialog<ViewModel.Dialogs.PollMask.DiDo.RepoViewModel, View.Dialogs.PollMask.DiDo.RepoView>(widthDialog: 1200, HeightDialog: 650);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.PollMask.DiDo.EditorViewModel, View.Dialogs.PollMask.DiDo.EditorView>(widthDialog: 800, HeightDialog: 540);


        // AuthLists and PlcRegistration repeat the 1200×650 repository and 750×500 editor sizes
        // exactly.
        locator.RegisterSwiftDialog<ViewModel.Dialogs.AuthLists.RepoViewModel, View.Dialogs.AuthLists.RepoView>(widthDialog: 1200, HeightDialog: 650);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.AuthLists.EditorViewModel, View.Dialogs.AuthLists.EditorView>(widthDialog: 750, HeightDialog: 500);

        locator.RegisterSwiftDialog<ViewModel.Dialogs.PlcRegistration.RepoViewModel, View.Dialogs.PlcRegistration.RepoView>(widthDialog: 1200, HeightDialog: 650);
        locator.RegisterSwiftDialog<ViewModel.Dialogs.PlcRegistration.EditorViewModel, View.Dialogs.PlcRegistration.EditorView>(widthDialog: 750, HeightDialog: 500);

        // Only the width is given, so the height falls back to the default of HeightDialog.
        locator.RegisterSwiftDialog<AboutLicenseViewModel, AboutLicenseView>(widthDialog: 450);

        // ChangePasswordViewModel and UserInputViewModel on the following line are registered
        // without sizes and take the defaults.
        locator.RegisterSwiftDialog<ChangePasswordViewModel, ChangePasswordView>();

        //Диалог анкет для ПКЭ
        locator.RegisterSwiftDialog<UserInputViewModel, UserInputView>();

        // The view comes from a Work.Configuration namespace rather than a Dialogs namespace.
        // Registration only needs the type, not where it lives.
        locator.RegisterSwiftDialog<Mb03ZigBeeDensityViewModel, Mb03ZigBeeDensityWrapperView>(widthDialog: 600, HeightDialog: 420);


        // These windows use view-models from Dialogs namespaces. Whether a pair becomes a window
        // or a sized dialog depends on which Register method is called, not on the namespace.
        locator.RegisterWindow<NetListViewModel, NetworkListWindow>();

        locator.RegisterWindow<RfSpectralDensityViewModel, RfSpectralNoiseScannerWindow>();

        // The verifying and adjustment protocol view-models are paired with separate window types
        // of matching names.
        locator.RegisterWindow<VerifyingProtocolViewModel, VerifyingProtocolWindow>();
        locator.RegisterWindow<AdjustmentProtocolViewModel, AdjustmentProtocolWindow>();
        // This view comes from the Valnevia.Swift.LogViewer namespace but is registered here like
        // the other windows.
        locator.RegisterWindow<LogViewerViewModel, LogViewerView>();
        // The licensing, password reset, security settings and COM-port warning view-models are
        // all registered as windows, so none of them gets a width or height here.
        locator.RegisterWindow<LicenseWarningViewModel, LicenseWarningWindow>();
        locator.RegisterWindow<RequestLicenseViewModel, RequestLicenseWindow>();
        locator.RegisterWindow<ResettingTheAdminPasswordViewModel, ResettingTheAdminPasswordWindow>();
        locator.RegisterWindow<SpodesSecuritySettingsViewModel, SpodesSecuritySettingsWindow>();
        locator.RegisterWindow<AccessToComPortWarningViewModel, AccessToComPortWarningWindow>();

        //Диалоги списка расписаний недельных суточных профилей для часов
        locator.RegisterSwiftDialog<PeakHoursRepositoryViewModel, PeakHoursRepoView>(widthDialog: 1150, HeightDialog: 585);
        // The PeakHours repository and editor have their own view types. Only the view-model names
        // carry the PeakHours prefix, so no namespace path is needed.
        locator.RegisterSwiftDialog<PeakHoursEditorViewModel, PeakHoursPreviewCalendarView>(widthDialog: 785, HeightDialog: 485);

        // The view-model name is unique, but the view needs its full path because other imported
        // namespaces also define RepoView and SpecialDaysViewerView.
        locator.RegisterSwiftDialog<PHSpecDaysRepoViewModel, View.Dialogs.PeakHours.SpecialDays.RepoView>(widthDialog: 1150, HeightDialog: 550);
        // This special-days viewer opens at 780×500, while the viewer of the same name under
        // Dialogs.SpecialDays opens at 500×600.
        locator.RegisterSwiftDialog<PHSpecDaysEditorViewModel, View.Dialogs.PeakHours.SpecialDays.SpecialDaysViewerView>(widthDialog: 780, HeightDialog: 500);

        //Список разрешённых НП к адаптеру Mb03
        locator.RegisterSwiftDialog<RepoWhiteListElehantViewModel, WhiteListElehantRepoView>(widthDialog: 1200, HeightDialog: 650);
        // The editor keeps the usual 500×600 editor size, and the master-key prompt registered
        // last is the smallest sized dialog at 350×170.
        locator.RegisterSwiftDialog<EditorWhiteListElehantViewModel, WhiteListElehantEditorView>(widthDialog: 500, HeightDialog: 600);

        //Запрос текущего мастер-ключа для защищённых настроек СПОДЭС
        locator.RegisterSwiftDialog<AskCurrentMasterKeyViewModel, AskCurrentMasterKeyView>(widthDialog: 350, HeightDialog: 170);
    }
}
