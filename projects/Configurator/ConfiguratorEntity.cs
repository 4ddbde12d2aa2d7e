/*
 * Holds the bindable state of the configurator screen: the menu items on show, the title and its
 * image, the kind of menu open, and the license and version text. The navigator makes it the
 * window's DataContext and calls SetMenuArea or SetMenuFolder to switch what is listed. Each
 * property setter raises PropertyChanging and PropertyChanged only when the value actually
 * changes, so bindings refresh once per switch.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using System.ComponentModel;


namespace Configurator
{
	public class ConfiguratorEntity : AbstractBindableEntity
	{
		public ConfiguratorEntity()
		{

		}

		/// <summary>
		/// Shows a whole area. Resetting the type to None is what makes the back image return to
		/// the main menu afterwards.
		/// </summary>
		public void SetMenuArea(MenuArea menu)
		{
			CurrentItems = menu.Items;
			CurrentTitle = menu.Title;
			CurrentTitleImage = menu.TitleImage;
			CurrentMenuItemType = MenuItemType.None;
		}

		/// <summary>
		/// Lists a folder's children in place of the current list. CurrentMenuItemType takes the
		/// item's own type, which is Folder when reached from ShowMenuItem. CurrentFolderArea keeps
		/// the area the back image must go back to.
		/// </summary>
		public void SetMenuFolder(MenuItem menu)
		{
			CurrentItems = menu.Children;
			CurrentTitle = menu.Description;
			CurrentTitleImage = "/Images/back.png";
			CurrentMenuItemType = menu.Type;
			CurrentFolderArea = menu.ParentArea;
		}

		private List<MenuItem> mCurrentItems;
		public List<MenuItem> CurrentItems
		{
			get
			{
				return mCurrentItems;
			}
			set
			{
				// Lists are compared by reference, so assigning the same list instance again
				// raises no notification even if its contents changed.
				if (mCurrentItems != value)
				{
					RaiseNotifyPropertyChanging("CurrentItems");
					mCurrentItems = value;
					RaiseNotifyPropertyChanged("CurrentItems");
				}
			}
		}

		public MenuItemType CurrentMenuItem { get; set; }

		private string mCurrentTitle;
		public string CurrentTitle
		{
			get
			{
				return mCurrentTitle;
			}
			set
			{
				if (mCurrentTitle != value)
				{
					RaiseNotifyPropertyChanging("CurrentTitle");
					mCurrentTitle = value;
					RaiseNotifyPropertyChanged("CurrentTitle");
				}
			}
		}

		private string mCurrentTitleImage;
		public string CurrentTitleImage
		{
			get
			{
				return mCurrentTitleImage;
			}
			set
			{
				if (mCurrentTitleImage != value)
				{
					RaiseNotifyPropertyChanging("CurrentTitleImage");
					mCurrentTitleImage = value;
					RaiseNotifyPropertyChanged("CurrentTitleImage");
				}
			}
		}

		private MenuItemType mCurrentMenuItemType;
		public MenuItemType CurrentMenuItemType
		{
			get
			{
				return mCurrentMenuItemType;
			}
			set
			{
				if (mCurrentMenuItemType != value)
				{
					RaiseNotifyPropertyChanging("CurrentMenuItemType");
					mCurrentMenuItemType = value;
					RaiseNotifyPropertyChanged("CurrentMenuItemType");
				}
			}
		}

		private MenuItemType mCurrentFolderArea;
		public MenuItemType CurrentFolderArea
		{
			get
			{
				return mCurrentFolderArea;
			}
			set
			{
				if (mCurrentFolderArea != value)
				{
					RaiseNotifyPropertyChanging("CurrentFolderArea");
					mCurrentFolderArea = value;
					RaiseNotifyPropertyChanged("CurrentFolderArea");
				}
			}
		}

		private string mLicense;
		public string License
		{
			get
			{
				return mLicense;
			}
			set
			{
				if (mLicense != value)
				{
					RaiseNotifyPropertyChanging("License");
					mLicense = value;
					RaiseNotifyPropertyChanged("License");
				}
			}
		}

		private string mVersion;
		public string Version
		{
			get
			{
				return mVersion;
			}
			set
			{
				if (mVersion != value)
				{
					RaiseNotifyPropertyChanging("Version");
					mVersion = value;
					RaiseNotifyPropertyChanged("Version");
				}
			}
		}

		private bool mLicenseValid;
		public bool LicenseValid
		{
			get { return mLicenseValid; }
			set
			{
				if (mLicenseValid != value)
				{
					RaiseNotifyPropertyChanging("LicenseValid");
					mLicenseValid = value;
					RaiseNotifyPropertyChanged("LicenseValid");
				}
			}
		}
	}
}
