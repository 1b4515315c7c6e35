using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using System.Security.Permissions;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using Devart.Data.SQLite;
using Syncfusion.Windows.Forms.Grid;
using System.Text.RegularExpressions;
using System.Globalization;
using System.ComponentModel.Design;

namespace MideTo
{
  /// <summary>
  /// Grid control exposed as an ActiveX control that shows the logger properties.
  /// </summary>
  [Guid( "3C82E8A0-A2CE-4523-9FA1-4A8B6A83DAAF" )]
  [ClassInterface( ClassInterfaceType.None )]
  [ComSourceInterfaces( typeof( AxLoggerPropertiesGridEvents ) )]
  public partial class LoggerPropertiesGrid : UserControl, AxLoggerPropertiesGrid
  {
    internal static Dictionary<string, DataTable> _table;
    private string _currentCulture;
    private int _stretchColIndex = -1;
    private int _ridColIndex = -1;
    private int _enabledLoggingColIndex = -1;
    private int _enableOnCallServiceColIndex = -1;
    private int _statusColIndex = -1;
    private int _timeStampColIndex = -1;
    private string _fullPatternDateTime;
    private bool _inside = false;

    /// <summary>
    /// Meaningful enum for the record status, with an explicitly defined underlying
    /// type for the COM clients.
    /// </summary>
    [TypeConverter( typeof( LocalizedEnumConverter ) )]
    public enum Status : int
    {
      reportObserving = 0,
      reportCame = 1,
      reportGone = 2,
      reportCameConfirmed = 3,
      reportGoneConfirmed = 4,
      reportConfirmCameTimeout = 5,
      reportConfirmGoneTimeout = 6
    }

    private List<int> _disabled;

    /// <summary>
    /// This event handler is called whenever we need to translate something
    /// </summary>
    /// <param name="text"></param>
    /// <param name="translatedText"></param>
    [ComVisible( false )]
    public delegate void TranslateEventHandler( string text, out string translatedText );

    /// <summary>
    /// This event handler is called whenever the user presses or releases the left
    /// mouse button and do this over the control.
    /// </summary>
    [ComVisible( false )]
    public delegate void ClickEventHandler();

    /// <summary>
    /// This event is called whenever the user changes the state of 'EnableLogging'
    /// flag. At this stage we are not expecting any return code, but we might need
    /// to extend this in future.
    /// </summary>
    /// <param name="rid"></param>
    /// <param name="state"></param>
    [ComVisible( false )]
    public delegate void EnableLoggingHandler( int rid, bool state );

    /// <summary>
    /// This event is called whenever the user changes the state of 'EnableOnCallService'
    /// flag. At this stage we are not expecting any return code, but we might need
    /// to extend this in future.
    /// </summary>
    /// <param name="rid"></param>
    /// <param name="state"></param>
    [ComVisible( false )]
    public delegate void EnableOnCallServiceHandler( int rid, bool state );

    /// <summary>
    /// This event is called whenever the user changes the state of 'EnablePrinting'
    /// flag. At this stage we are not expecting any return code, but we might need
    /// to extend this in future.
    /// </summary>
    /// <param name="rid">The rid.</param>
    /// <param name="state">if set to <c>true</c> [state].</param>
    [ComVisible( false )]
    public delegate void EnablePrintingHandler( int rid, bool state );

    /// <summary>
    /// Subscribers of the Translate event.
    /// </summary>
    private TranslateEventHandler _translate;

    /// <summary>
    /// Subscribers of the Click event.
    /// </summary>
    private ClickEventHandler _click;

    /// <summary>
    /// Subscribers of the EnableLogging event.
    /// </summary>
    private EnableLoggingHandler _enableLogging;

    /// <summary>
    /// Subscribers of the EnableOnCallService event.
    /// </summary>
    private EnableOnCallServiceHandler _enableOnCallService;

    /// <summary>
    /// Subscribers of the EnablePrinting event.
    /// </summary>
    private EnablePrintingHandler _enablePrinting;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    private IContainer components;
    private Syncfusion.Windows.Forms.Grid.GridDataBoundGrid _grid;

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor. The Forms designer might
    /// not be able to load this method if it was changed manually.
    /// </summary>
    private void InitializeComponent()
    {
      this._grid = new Syncfusion.Windows.Forms.Grid.GridDataBoundGrid();
      (( System.ComponentModel.ISupportInitialize )( this._grid )).BeginInit();
      this.SuspendLayout();
      // 
      // _grid
      // 
      this._grid.AllowDragSelectedCols = true;
      this._grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._grid.Location = new System.Drawing.Point( 0, 0 );
      this._grid.Name = "_grid";
      this._grid.OptimizeInsertRemoveCells = true;
      this._grid.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.ThickBorder;
      this._grid.Size = new System.Drawing.Size( 663, 430 );
      this._grid.SmartSizeBox = false;
      this._grid.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.DoubleClick;
      this._grid.TabIndex = 0;
      this._grid.Text = "gridDataBoundGrid1";
      this._grid.UseListChangedEvent = true;
      this._grid.UseRightToLeftCompatibleTextBox = true;
      // 
      // LoggerPropertiesGrid (This is your ActiveX COM control).
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add( this._grid );
      this.Name = "LoggerPropertiesGrid";
      this.Size = new System.Drawing.Size( 663, 430 );
      (( System.ComponentModel.ISupportInitialize )( this._grid )).EndInit();
      this.ResumeLayout( false );

    }
    #endregion

    #region COM Registration Functions
    /// <summary>
    /// Special handling of ActiveX registrations.
    /// clsid and progid should be defined as properly specified for the COM semantic.
    /// </summary>
    /// <param name="t">Actual type of this user control.</param>
    [ComRegisterFunction]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public static void Register( Type t )
    {
      try
      {
        // The exception is rethrown after being logged, so the registration fails instead of
        // leaving the control half registered.
        ActiveXCtrlHelper.RegasmRegisterControl( t );
      }
      catch( Exception ex )
      {
        Console.WriteLine( ex.Message );
        throw;
      }
    }

    /// <summary>
    /// Special handling of ActiveX de-registrations.
    /// </summary>
    /// <param name="t">Actual type of this user control.</param>
    [ComUnregisterFunction]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public static void Unregister( Type t )
    {
      try
      {
        ActiveXCtrlHelper.RegasmUnregisterControl( t );
      }
      catch( Exception ex )
      {
        Console.WriteLine( ex.Message );
        throw;
      }
    }
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public LoggerPropertiesGrid()
    {
      // We are going to write the trace statements using the Console, hence
      // in this way we will be able to see them in one of the commonly used Console.
      Console.SetOut( new StreamWriter( Console.OpenStandardOutput() ) { AutoFlush = true } );

      InitializeComponent();

      // Work-around 'enter' proxy event handler.
      this.OnCreateControl();

      // Some specific initialization
      _grid.AllowResizeToFit = false;
      _grid.AllowDragSelectedCols = false;
      _grid.AllowDrop = false;
      _grid.EnableAddNew = false;
      _grid.EnableRemove = false;
      _grid.ResizeColsBehavior = GridResizeCellsBehavior.None;
      _grid.ResizeRowsBehavior = GridResizeCellsBehavior.None;
      _grid.BorderStyle = BorderStyle.Fixed3D;
      _grid.ListBoxSelectionMode = SelectionMode.MultiExtended;

      // Stores the grid column data types.
      _fullPatternDateTime = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern + ' ' + System.Globalization.DateTimeFormatInfo.CurrentInfo.LongTimePattern;
      // ":ss" comes before ":s" in the alternation so a two-digit seconds field is matched whole.
      // For example, "HH:mm:ss" becomes "HH:mm:ss.fff" and "H:mm:s" becomes "H:mm:s.fff". The
      // other order would turn ":ss" into ":s.fffs".
      _fullPatternDateTime = Regex.Replace(_fullPatternDateTime, "(:ss|:s)", "$1.fff");

      this.SizeChanged += new EventHandler( LoggerPropertiesGrid_SizeChanged );
      _grid.Click += new EventHandler( CSActiveXCtrl_Click );
      this.Paint += new PaintEventHandler( LoggerPropertiesGrid_Paint );
    }

    // This was added to reserve space of the grid (otherwise the grid disappears)
    private void LoggerPropertiesGrid_Paint( object sender, PaintEventArgs e )
    {
      _grid.Refresh();
    }

    /// <summary>
    /// Clean up any UI resources aquired.
    /// </summary>
    public void DestroyWindow()
    {
      // The grid is disposed and cleared before the control itself is disposed. Any later call
      // that uses _grid will throw.
      _grid.Dispose();
      _grid = null;
      Dispose( true );
    }

    #region Custom attributes

    /// <summary>
    /// Changes the font and font metrics used in the control.
    /// </summary>
    /// <param name="font">The parameter str. </param>
    public void SetFont( String font )
    {
      LOGFONT logFont = new LOGFONT();
      // A font string that cannot be parsed leaves the current font unchanged.
      if( !logFont.FromString( font ) )
        return;
      // One down... (1).
      _grid.Font = Font.FromLogFont( logFont );

      // The other (2)
      _grid.BaseStylesMap["Standard"].StyleInfo.Font = new GridFontInfo( _grid.Font );
    }

    /// <summary>
    /// Loads the logger properties from the given SQLite database and shows them in the grid.
    /// </summary>
    /// <param name="sqliteFilename">The SQLite database file.</param>
    /// <param name="visibleColumns">Comma separated list of the columns to show.</param>
    public bool OpenDatabase(String sqliteFilename, string visibleColumns)
    {
      // The cache is static, so it is shared by every instance of the control and keyed by the
      // exact file name string. A second OpenDatabase call for the same file reuses the table and
      // does not read the database again.
      if (_table == null)
        _table = new Dictionary<string, DataTable>();

      DataTable table;
      if (!_table.TryGetValue(sqliteFilename, out table))
      {
        try
        {
          using (SQLiteConnection connection = new SQLiteConnection( string.Format( "Data Source={0}", sqliteFilename ) ))
          {
            connection.Open();
            using (SQLiteCommand sourceCommand = connection.CreateCommand())
            {
              // Only rows with rid below 60000 are loaded, and they are sorted by GroupName. Grid
              // rows therefore do not follow RID order.
              sourceCommand.CommandText = "select lid as RID, GroupName, Level, Text1, Text2, Text3, Text4, isLoggingEnabled, isOnCallServiceEnabled " +
                                          "from LoggerPropertiesView  where rid < 60000 order by GroupName";

              table = new DataTable();
              using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sourceCommand))
                adapter.Fill(table);
            }
          }
          // The table is cached only after a successful fill. A failed open returns false without
          // caching anything, so the next call tries the database again.
          _table.Add(sqliteFilename, table);
        }
        catch (SQLiteException)
        {
          System.Media.SystemSounds.Beep.Play();
          return false;
        }
        catch (Exception)
        {
          System.Media.SystemSounds.Beep.Play();
          return false;
        }
      }
      
      if( _table == null )
      {
        return false;
      }

      // BeginUpdate and EndUpdate bracket the rebinding and column setup, so the grid repaints
      // once at the end. Every return after this point must first reach EndUpdate.
      this._grid.BeginUpdate();
      this._grid.DataSource = table;

      // Get the index of the visible columns...
      this._grid.Model.Cols.Hidden[0] = true;

      _statusColIndex = this._grid.Model.NameToColIndex( "Status" );
      _timeStampColIndex = this._grid.Model.NameToColIndex( "timeStamp" );

      // Cells in these columns become Static (read-only) in Model_QueryCellInfo. This leaves the
      // two flag columns as the editable cells.
      _disabled = new List<int>();
      _disabled.Add( this._grid.Model.NameToColIndex( "RID" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "GroupName" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "Level" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "Text1" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "Text2" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "Text3" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "Text4" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "Text5" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "Text6" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "Text7" ) );
      _disabled.Add( this._grid.Model.NameToColIndex( "Text8" ) );

      // Names are matched exactly and case-sensitively against the header text, without trimming.
      // For example, "RID, Level" leaves " Level" unmatched, so the Level column is hidden. A null
      // argument throws here.
      List<string> theVisibleColumnsLst = new List<string>( visibleColumns.Split( ',' ) );

      int stretchColIndex = -1;
      GridStyleInfo headerStyle = new GridStyleInfo();
      // Row 0 holds the column names; data columns start at index 1.
      for( int j = 1; j <= this._grid.Model.ColCount; ++j )
      {
        if( this._grid.Model.GetCellInfo( 0, j, headerStyle ) )
        {
          if( !theVisibleColumnsLst.Contains( headerStyle.CellValue.ToString() ) )
          {
            this._grid.Model.Cols.Hidden[j] = true;
          }

          // The stretch column is chosen only while _stretchColIndex is still unset. It is the
          // first column whose header is one of Text1 to Text8, and later calls keep the first
          // choice.
          if( _stretchColIndex <= 0 )
          {
            for( int i = 1; i <= 8 && stretchColIndex <= 0; ++i )
            {
              if( headerStyle.CellValue.ToString() == string.Format( "Text{0}", i ) )
                stretchColIndex = j;
            }
            _stretchColIndex = stretchColIndex;
          }
        }
      }

      _ridColIndex = this._grid.Model.NameToColIndex( "RID" );
      _enabledLoggingColIndex = this._grid.Model.NameToColIndex( "isLoggingEnabled" );
      _enableOnCallServiceColIndex = this._grid.Model.NameToColIndex( "isOnCallServiceEnabled" );

      // Each handler is removed before it is added. Repeated OpenDatabase calls then leave exactly
      // one subscription instead of stacking duplicates.
      this._grid.Model.QueryColWidth -= new GridRowColSizeEventHandler( Model_QueryColWidth );
      this._grid.Model.QueryColWidth += new GridRowColSizeEventHandler( Model_QueryColWidth );
      this._grid.Model.QueryCellText -= new GridCellTextEventHandler( Model_QueryCellText );
      this._grid.Model.QueryCellText += new GridCellTextEventHandler( Model_QueryCellText );
      this._grid.Model.QueryCellFormattedText -= new GridCellTextEventHandler( Model_QueryCellFormattedText );
      this._grid.Model.QueryCellFormattedText += new GridCellTextEventHandler( Model_QueryCellFormattedText );
      this._grid.Model.QueryCellInfo -= new GridQueryCellInfoEventHandler( Model_QueryCellInfo );
      this._grid.Model.QueryCellInfo += new GridQueryCellInfoEventHandler( Model_QueryCellInfo );
      // Every column except the stretch column is sized to fit its content and header. The stretch
      // column gets its width from Model_QueryColWidth instead.
      this._grid.Model.ColWidths.ResizeToFitOptimized( GridRangeInfo.Cols( 0, _stretchColIndex - 1 ), GridResizeToFitOptions.IncludeHeaders );
      this._grid.Model.ColWidths.ResizeToFitOptimized( GridRangeInfo.Cols( _stretchColIndex + 1, this._grid.Model.ColCount ), GridResizeToFitOptions.IncludeHeaders );
      this._grid.Model.RowHeights.ResizeToFitOptimized( GridRangeInfo.Rows( 0, this._grid.Model.RowCount ), GridResizeToFitOptions.IncludeHeaders );
      this._grid.Model.CellsChanged -= new GridCellsChangedEventHandler( Model_CellsChanged );
      this._grid.Model.CellsChanged += new GridCellsChangedEventHandler( Model_CellsChanged );
      
      this._grid.EndUpdate();
      return true;
    }

    /// <summary>
    /// Writing to _grid.Model[row, col] below raises CellsChanged again, so _inside stops that
    /// nested call from spreading the value a second time. The handler copies the current cell's
    /// value to the same column in every selected row and reports each row's RID to the host. For
    /// example, with rows 3 to 5 selected and the current cell in row 4 ticked, rows 3, 4 and 5
    /// become True and three events are raised.
    /// </summary>
    private void Model_CellsChanged( object sender, GridCellsChangedEventArgs e )
    {
      if (_inside)
        return;

      GridDataBoundGridModel model = sender as GridDataBoundGridModel;
      if( model == null )
      {
        return;
      }

      // This must be set before the first write to the model, or the nested CellsChanged calls
      // would not be suppressed.
      _inside = true;
      GridStyleInfo styleRid = new GridStyleInfo();
      GridStyleInfo styleCurrent = new GridStyleInfo();
      GridCurrentCell cc = _grid.CurrentCell;
      // If the current cell cannot be read, nothing is copied, but the pending edit is still ended
      // below.
      if( model.GetCellInfo( cc.RowIndex, cc.ColIndex, styleCurrent ) )
      {
        foreach( GridRangeInfo selArea in _grid.Selections.Ranges )
        {
          for( int row = selArea.Top; row <= selArea.Bottom; row++ )
          {
            // Rows whose RID cell cannot be read are skipped, so no event is raised without a RID.
            if( model.GetCellInfo( row, _ridColIndex, styleRid ) )
            {
              // Enabled logging
              if( cc.ColIndex == _enabledLoggingColIndex )
              {
                // The text is written before the host is notified, so a handler that reads the
                // grid already sees the new value for that row.
                _grid.Model[row, cc.ColIndex].Text = styleCurrent.CellValue.ToString();
                // This expects the RID cell to hold an integer and the flag cell to hold "True" or
                // "False"; any other text makes the conversion throw.
                OnEnableLogging( Convert.ToInt32( styleRid.CellValue.ToString() ), Convert.ToBoolean( styleCurrent.CellValue.ToString() ) );
              }
              // Enabled for on-call service
              else if( cc.ColIndex == _enableOnCallServiceColIndex )
              {
                _grid.Model[row, cc.ColIndex].Text = styleCurrent.CellValue.ToString();
                OnEnableOnCallService( Convert.ToInt32( styleRid.CellValue.ToString() ), Convert.ToBoolean( styleCurrent.CellValue.ToString() ) );
              }
            }
          }
        }
      }
      // This commits the edit to the bound DataTable. It runs even when the current cell could not
      // be read, so _inside is always reset below.
      _grid.Binder.EndEdit();
      _inside = false;
    }

    /// <summary>
    /// Without a subscriber the text is returned unchanged. With several subscribers, the out value
    /// comes from the last handler invoked.
    /// </summary>
    internal string tr( string text )
    {
      string translated;
      if( _translate != null )
        _translate( text, out translated );
      else
        translated = text;

      return translated;
    }

    /// <summary>
    /// Called when the state of the 'Enable Logging' checkmark box has been changed.
    /// </summary>
    /// <param name="rid">The rid.</param>
    /// <param name="state">if set to <c>true</c> [state].</param>
    internal void OnEnableLogging( int rid, bool state )
    {
      if( _enableLogging != null )
        _enableLogging( rid, state );
    }

    /// <summary>
    /// Called when the state of the 'Enable for On-Call Service' checkmark box has been changed.
    /// </summary>
    /// <param name="rid"></param>
    /// <param name="state"></param>
    internal void OnEnableOnCallService( int rid, bool state )
    {
      if( _enableOnCallService != null )
        _enableOnCallService( rid, state );
    }

    /// <summary>
    /// Called when the state of the 'Enable Printing' checkmark box has been changed.
    /// </summary>
    /// <param name="rid"></param>
    /// <param name="state"></param>
    internal void OnEnablePrinting( int rid, bool state )
    {
      if( _enablePrinting != null )
        _enablePrinting( rid, state );
    }
    #endregion

    #region GridControl Events

    private void Model_QueryCellInfo( object sender, GridQueryCellInfoEventArgs e )
    {
      GridDataBoundGridModel model = sender as GridDataBoundGridModel;
      if( model == null )
      {
        return;
      }

      // Row 0 is the header row, so only data cells in the listed columns are made read-only.
      if( e.RowIndex > 0 && _disabled.Contains( e.ColIndex ) )
      {
        e.Style.CellType = GridCellTypeName.Static;
      }
      e.Style.VerticalAlignment = GridVerticalAlignment.Middle;

      // Marking the event handled makes the grid use the style set here.
      e.Handled = true;
    }

    private void Model_QueryCellFormattedText( object sender, GridCellTextEventArgs e )
    {
      GridDataBoundGridModel model = sender as GridDataBoundGridModel;
      if( model == null )
      {
        return;
      }

      // The row header column is left to the grid's default text.
      if( e.Style.CellIdentity.ColIndex <= 0 )
        return;

      if( e.Style.CellIdentity.RowIndex <= 0 )
      {
        // Header cells show the host's translation of the column name.
        e.Text = tr( e.Value.ToString() );
        e.Handled = true;
      }
      else
      {
        if( e.Style.CellIdentity.ColIndex == _statusColIndex )
        {
          if( !string.IsNullOrWhiteSpace( e.Value.ToString() ) )
          {
            TypeConverter converter = TypeDescriptor.GetConverter( typeof( Status ) );
            // Status is stored as a number and shown through the localized enum converter. For
            // example, "2" is shown as the text for reportGone. A number above the Int16 range
            // makes the conversion throw.
            e.Text = converter.ConvertToString( ( Status )Convert.ToInt16( e.Value.ToString() ) );
            e.Handled = true;
          }
        }
        else
        {
          // Timestamp...
          DateTime dt;
          if( e.Style.CellIdentity.ColIndex == _timeStampColIndex )
          {
            // Parsing uses the current culture. Values that do not parse keep the grid's default
            // text.
            if( DateTime.TryParse( e.Value.ToString(), out dt ) )
            {
              e.Text = dt.ToString( _fullPatternDateTime );
              e.Handled = true;
            }
          }
        }
      }
    }

    private void Model_QueryCellText( object sender, GridCellTextEventArgs e )
    {
      GridDataBoundGridModel model = sender as GridDataBoundGridModel;
      if( model == null )
      {
        return;
      }

      // Only header text is translated here; data cell text is left unchanged.
      if( e.Style.CellIdentity.RowIndex <= 0 )
      {
        e.Text = tr( e.Value.ToString() );
        e.Handled = true;
      }

      return;
    }

    private void Model_QueryColWidth( object sender, GridRowColSizeEventArgs e )
    {
      GridDataBoundGridModel model = sender as GridDataBoundGridModel;
      if( model == null )
      {
        return;
      }

      if( e.Index == _stretchColIndex )
      {
        // The stretch column takes whatever width is left over. For example, a client width of 600
        // with 450 used by the other columns gives it 150. If the other columns are wider than the
        // view, the result is negative.
        int total = model.ColWidths.GetTotal( 0, _stretchColIndex - 1 ) + model.ColWidths.GetTotal( _stretchColIndex + 1, model.ColCount );
        e.Size = model.ActiveGridView.ClientRectangle.Width - total;
        e.Handled = true;
      }
    }
    #endregion

    /// <summary>
    /// Adjust child controls to the new size.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void LoggerPropertiesGrid_SizeChanged( object sender, EventArgs e )
    {
      Control c = sender as Control;
      // The grid always fills the control's whole client area. Refreshing the model then
      // recomputes the stretch column width for the new size.
      _grid.SetBounds( 0, 0, c.ClientRectangle.Width, c.ClientRectangle.Height );
      _grid.Model.Refresh();
    }

    // ActiveXCtrl
    /// <summary>
    /// Get controls current culture from the hosting container.
    /// </summary>
    public string Culture
    {
      get { return _currentCulture; }
      set { _currentCulture = value; }
    }

    #region Special handling for ctrl enter and leave event
    /// <summary>
    /// A hosted control does not get Leave and Validating on its own, so this raises them when
    /// focus has left. If validation is cancelled, focus is put back on the active child control.
    /// </summary>
    internal void ValidationHandler( object sender, EventArgs e )
    {
      if( ContainsFocus )
      {
        // If the control currently contains the focus, validation has already been performed or another control has recieved focus.
        return;
      }

      // Fire the Leave and Validation events, then undo if validation is canceled.      
      OnLeave( e );
      if( CausesValidation )
      {
        CancelEventArgs ce = new CancelEventArgs();
        OnValidating( ce );
        if( ce.Cancel && ActiveControl != null )
        {
          ActiveControl.Focus();
          return;
        }

        OnValidated( e );
      }
    }

    [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode )]
    protected override void WndProc( ref Message m )
    {
      // A hosted control does not get Enter on its own, so it is raised here when the window gains
      // focus.
      if( m.Msg == ( int )WindowsMessages.SETFOCUS )
      {
        OnEnter( EventArgs.Empty );
      }
      else if( m.Msg == ( int )WindowsMessages.PARENTNOTIFY )
      {
        // A left or right click on a child window while the control does not have focus also
        // counts as entering it.
        if( ( m.WParam.ToInt32() == ( int )WindowsMessages.LBUTTONDOWN || m.WParam.ToInt32() == ( int )WindowsMessages.RBUTTONDOWN ) && !ContainsFocus )
          OnEnter( EventArgs.Empty );
      }
      // Make sure that unmanaged code gets released
      else if( m.Msg == ( int )WindowsMessages.DESTROY && !IsDisposed && !Disposing )
      {
        // Call Dispose, when the WM_DESTROY was sent
        Dispose();
      }

      base.WndProc( ref m );
    }
    #endregion

    #region Properties - Interface implementations

    /// <summary>
    /// Handles exposed OLE_COLOR port.
    /// </summary>
    public new int ForeColor
    {
      // The host passes colors as OLE_COLOR integers, so each access converts between that format
      // and Color.
      get { return ActiveXCtrlHelper.GetOleColorFromColor( base.ForeColor ); }
      set { base.ForeColor = ActiveXCtrlHelper.GetColorFromOleColor( value ); }
    }

    /// <summary>
    /// Handles exposed OLE_COLOR port.
    /// </summary>
    public new int BackColor
    {
      get { return ActiveXCtrlHelper.GetOleColorFromColor( base.BackColor ); }
      set { base.BackColor = ActiveXCtrlHelper.GetColorFromOleColor( value ); }
    }

    /// <summary>
    /// This event is fired whenever this control has been clicked with the mouse.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CSActiveXCtrl_Click( object sender, EventArgs e )
    {
      if( _click != null )
        _click();
    }

    /// <summary>
    /// This event gets fired whenever a the control need a string translation
    /// from the container.
    /// </summary>
    public event TranslateEventHandler Translate
    {
      add
      {
        // This is a lock-free add. If another thread changes the field between the read and the
        // CompareExchange, the loop retries with the newer delegate, so no subscription is lost.
        // The same pattern is used by every event accessor below.
        TranslateEventHandler current;
        TranslateEventHandler previous = this._translate;
        do
        {
          current = previous;
          TranslateEventHandler combined = ( TranslateEventHandler )Delegate.Combine( current, value );
          previous = Interlocked.CompareExchange( ref this._translate, combined, current );
        }
        while( previous != current );
      }
      remove
      {
        TranslateEventHandler current;
        TranslateEventHandler previous = this._translate;
        do
        {
          current = previous;
          TranslateEventHandler reduced = ( TranslateEventHandler )Delegate.Remove( current, value );
          previous = Interlocked.CompareExchange( ref this._translate, reduced, current );
        }
        while( previous != current );
      }
    }

    /// <summary>
    /// This event is called whenever the user changes the state of 'EnableLogging'
    /// flag. At this stage we are not expecting any return code, but we might need
    /// to extend this in future.
    /// </summary>
    public event EnableLoggingHandler EnableLogging
    {
      add
      {
        EnableLoggingHandler current;
        EnableLoggingHandler previous = this._enableLogging;
        do
        {
          current = previous;
          EnableLoggingHandler combined = ( EnableLoggingHandler )Delegate.Combine( current, value );
          previous = Interlocked.CompareExchange( ref this._enableLogging, combined, current );
        }
        while( previous != current );
      }
      remove
      {
        EnableLoggingHandler current;
        EnableLoggingHandler previous = this._enableLogging;
        do
        {
          current = previous;
          EnableLoggingHandler reduced = ( EnableLoggingHandler )Delegate.Remove( current, value );
          previous = Interlocked.CompareExchange( ref this._enableLogging, reduced, current );
        }
        while( previous != current );
      }
    }


    /// <summary>
    /// This event is called whenever the user changes the state of 'EnableOnCallService'
    /// flag. At this stage we are not expecting any return code, but we might need
    /// to extend this in future.
    /// </summary>
    public event EnableOnCallServiceHandler EnableOnCallService
    {
      add
      {
        EnableOnCallServiceHandler current;
        EnableOnCallServiceHandler previous = this._enableOnCallService;
        do
        {
          current = previous;
          EnableOnCallServiceHandler combined = ( EnableOnCallServiceHandler )Delegate.Combine( current, value );
          previous = Interlocked.CompareExchange( ref this._enableOnCallService, combined, current );
        }
        while( previous != current );
      }
      remove
      {
        EnableOnCallServiceHandler current;
        EnableOnCallServiceHandler previous = this._enableOnCallService;
        do
        {
          current = previous;
          EnableOnCallServiceHandler reduced = ( EnableOnCallServiceHandler )Delegate.Remove( current, value );
          previous = Interlocked.CompareExchange( ref this._enableOnCallService, reduced, current );
        }
        while( previous != current );
      }
    }


    /// <summary>
    /// This event is called whenever the user changes the state of 'EnablePrinting'
    /// flag. At this stage we are not expecting any return code, but we might need
    /// to extend this in future.
    /// </summary>
    public event EnablePrintingHandler EnablePrinting
    {
      add
      {
        EnablePrintingHandler current;
        EnablePrintingHandler previous = this._enablePrinting;
        do
        {
          current = previous;
          EnablePrintingHandler combined = ( EnablePrintingHandler )Delegate.Combine( current, value );
          previous = Interlocked.CompareExchange( ref this._enablePrinting, combined, current );
        }
        while( previous != current );
      }
      remove
      {
        EnablePrintingHandler current;
        EnablePrintingHandler previous = this._enablePrinting;
        do
        {
          current = previous;
          EnablePrintingHandler reduced = ( EnablePrintingHandler )Delegate.Remove( current, value );
          previous = Interlocked.CompareExchange( ref this._enablePrinting, reduced, current );
        }
        while( previous != current );
      }
    }

    // ActiveXCtrl.Click
    /// <summary>
    /// Implementation of the AxControlEvents.Click event. The event is defined as
    /// 'new' for simple event subscribers, to kind off hide the internal managed
    /// representation. The VB6 consumer will be unaffected by this, while a C#
    /// or VB.NET consumer will see the public event.
    /// </summary>
    public new event ClickEventHandler Click
    {
      add
      {
        ClickEventHandler current;
        ClickEventHandler previous = this._click;
        do
        {
          current = previous;
          ClickEventHandler combined = ( ClickEventHandler )Delegate.Combine( current, value );
          previous = Interlocked.CompareExchange( ref this._click, combined, current );
        }
        while( previous != current );
      }
      remove
      {
        ClickEventHandler current;
        ClickEventHandler previous = this._click;
        do
        {
          current = previous;
          ClickEventHandler reduced = ( ClickEventHandler )Delegate.Remove( current, value );
          previous = Interlocked.CompareExchange( ref this._click, reduced, current );
        }
        while( previous != current );
      }
    }

    /// <summary>
    /// Class state is interconnected with ActiveX state.
    /// </summary>
    bool AxLoggerPropertiesGrid.Visible
    {
      get { return Visible; }
      set { Visible = value; }
    }

    /// <summary>
    /// Class state is interconnected with ActiveX state.
    /// </summary>
    bool AxLoggerPropertiesGrid.Enabled
    {
      // Reads come from base.Enabled, while writes go through this class's Enabled.
      get { return base.Enabled; }
      set { Enabled = value; }
    }
    #endregion
  }
}
