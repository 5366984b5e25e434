/*
 * Backs a selection dialog for Guide records. The list is reloaded from AgentRepository2 whenever
 * Keyword changes or SearchCommand runs, and SelectCommand or CloseCommand ends the dialog through
 * IsOpen. LoadGuiders refills the one Guiders collection in place and always puts a placeholder
 * Guide with Id ID_NONE at index 0, which then becomes the selected item. Select sets Successed
 * only when an item is selected, so callers can read SelectedItem after the dialog closes.
 */
using System.Collections.ObjectModel;
using App.Customers;
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls.Dialogs;

internal sealed class GuiderSelectViewModel : SettingsViewModelBase
{
    private string keyword;
    private Guide selectedItem;
    private RelayCommand<string> searchCommand;
    private RelayCommand selectCommand;
    private RelayCommand closeCommand;
    private AgentRepository2 repository;
    private ObservableCollection<Guide> guiders = new ObservableCollection<Guide>();

    public GuiderSelectViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
    {
        // The repository must be assigned before the LoadGuiders call at the end of the
        // constructor, which fills the list using an empty keyword.
        this.repository = AgentRepository2.GetInstance();
        this.SearchCommand = new RelayCommand<string>(this.OnSearch, false);
        this.SelectCommand = new RelayCommand(this.OnSelect, false);
        this.CloseCommand = new RelayCommand(this.OnClose, false);
        this.LoadGuiders(string.Empty);
    }

    #region 属性

    public string Keyword
    {
        get
        {
            return this.keyword;
        }
        set
        {
            if (this.keyword != value)
            {
                this.keyword = value;
                // The list is reloaded before the change notification is raised, so anything bound
                // to Keyword sees an already refreshed Guiders.
                this.LoadGuiders(this.keyword);
                this.RaisePropertyChanged(() => this.Keyword);
            }
        }
    }

    public Guide SelectedItem
    {
        get
        {
            return this.selectedItem;
        }
        set
        {
            if (this.selectedItem != value)
            {
                this.selectedItem = value;
                this.RaisePropertyChanged(() => this.SelectedItem);
            }
        }
    }

    public ObservableCollection<Guide> Guiders
    {
        get
        {
            return this.guiders;
        }
        private set
        {
            if (this.guiders != value)
            {
                this.guiders = value;
                this.RaisePropertyChanged(() => this.Guiders);
            }
        }
    }

    public RelayCommand<string> SearchCommand
    {
        get { return this.searchCommand; }
        private set { this.searchCommand = value; }
    }

    public RelayCommand SelectCommand
    {
        get { return this.selectCommand; }
        private set { this.selectCommand = value; }
    }

    public RelayCommand CloseCommand
    {
        get { return this.closeCommand; }
        private set { this.closeCommand = value; }
    }

    #endregion

    #region 方法

    private void Close()
    {
        this.IsOpen = false;
    }

    private void Select()
    {
        if (this.SelectedItem == null)
        {
            return;
        }
        this.Successed = true;
        this.Close();
    }

    private void LoadGuiders(string text)
    {
        // Guiders is changed in place rather than replaced, so its private setter and that
        // setter's notification are not used here; views see the collection's own Clear, Add and
        // Insert events.
        this.Guiders.Clear();
        foreach (Guide guide in this.repository.FindByKeyword(text.Trim()))
        {
            this.Guiders.Add(guide);
        }
        // The placeholder is inserted after the search results, so even an empty search leaves one
        // entry; for example, two matches give three items with the placeholder first.
        this.Guiders.Insert(0, new Guide
        {
            Id = EntityBase.ID_NONE,
            JobNumber = StringTable.edr(-923074964),
            Name = StringTable.edr(-923074964)
        });
        // Because the placeholder was just inserted, the count is at least one here, so the
        // placeholder is selected after every load.
        this.SelectedItem = this.Guiders.Count == 0 ? null : this.Guiders[0];
    }

    private void OnSearch(string text)
    {
        this.LoadGuiders(text);
    }

    private void OnSelect()
    {
        this.Select();
    }

    private void OnClose()
    {
        this.Close();
    }

    #endregion
}
