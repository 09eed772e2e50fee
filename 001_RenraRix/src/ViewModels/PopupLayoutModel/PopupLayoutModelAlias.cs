// Pages that import RenraRix.ViewModels name the popup kit by its last part, as in
// PopupLayoutModel.LoadingView; this alias lets that name stand for the namespace everywhere.
global using PopupLayoutModel = RenraRix.ViewModels.PopupLayoutModel;
