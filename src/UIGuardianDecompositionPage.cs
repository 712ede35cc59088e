/*
 * Drives a two-list screen for breaking guardian cards into pieces. The left list is rebuilt from
 * the player's items that have a nonzero decomposition index and amount, and the right list holds
 * cards queued for decomposition, capped at 20 entries. Moving a card between the lists transfers
 * its count and keeps a running piece total checked against a limit read from the item table in
 * Awake. A sort pass after each change reorders the grid children. Sending the queue hands off to
 * the result popup, whose closing calls OnEnable again to rebuild both lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGuardianDecompositionPage : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the last page that woke, so the result popup can reach it.
	/// </summary>
	private static UIGuardianDecompositionPage _instance = null;
	public static UIGuardianDecompositionPage instance {
		get {
			return _instance;
		}
	}

	public UIGrid listGrid;
	public UIGrid decompositionListGrid;

	public List<UIGuardianCardListItem> guardianCardItemList = new List<UIGuardianCardListItem>();
	public List<UIGuardianCardListItem> decompositionCardItemList = new List<UIGuardianCardListItem>();
	public UILabel pieceCountLabel;
	public UILabel warningLabel;
	public UIGuardianCardListItem currSelectItem;
	public GameObject DecompositionPoup;
	public GameObject BundleSelectPopup;
	/// <summary>
	/// Prefab for every list row in both grids, loaded once in Awake.
	/// </summary>
	private GameObject LoadObj;
    public GameObject HideObj=null;
    

    

    public int currPieceNum; // 획득 예정 조각 갯수.
    public UIGuardianDecompositionResult resultPopup;
    public bool isDecomposing = false;

    //현재 해사 가능한 최대 갯수.
    private int currPieceCount;
    /// <summary>
    /// Upper bound on currPieceCount, taken from the nps field of table item 14011 in Awake.
    /// </summary>
    private int MaxCount;

	private void Awake() {
		_instance = this;
		LoadObj = MonoSingleton<ResourceManager>.instance.LoadUI( "UI/UIItem/UIGuardianCardListItem" ) as GameObject;
		
		var item = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Item_Table>() as LantaRex.XML_Item_Table;
		// Find returns null when no row has this index, and the next line then fails.
		var getItem = item.item.Find( s=>s.index==14011 );
		MaxCount = getItem.nps;
	}

	private void OnEnable() {
		currSelectItem = null;
		DecompositionPoup.SetActive( false );
		BundleSelectPopup.SetActive( false );
		warningLabel.gameObject.SetActive( true );

		// ClearList comes before the count and sort so both work on the freshly rebuilt lists.
		ClearList();
		pieceNumCounting();
		SortList( guardianCardItemList );
		
		resultPopup.gameObject.SetActive( false );
        currPieceCount = 0;

		isDecomposing = false;
    }

	

    /// <summary>
    /// Returns false when the 20-entry cap stops the card or when the piece limit trims it. With
    /// updateCount false, sorting and the label refresh are left to the caller, as CardBundleSelect
    /// does.
    /// </summary>
    public bool AddDecompositionList( ItemData newData, bool updateCount = true ) {
        // The hint label is hidden even when the cap then rejects the card.
        if ( warningLabel.gameObject.activeSelf ) {
			warningLabel.gameObject.SetActive( false );
		}

        if ( decompositionCardItemList.Count >= 20 ) {
            CommonUtil.OpenWarningMsg( 5011 );
			return false;
		}

		// A card already queued under the same itemUID is merged into, not added as a second row.
		var searchData = decompositionCardItemList.Find( s=>s.data.itemUID==newData.itemUID );
		bool bIsOver = false;

		// 획득 가능 제한
		if( newData != null ) {
			// 얼마나 조각이 나오는지 계산
			int returnCount = newData.itemCount * newData.decomposition_item_num;
			// Example: MaxCount 100, total 90, itemCount 5, 4 pieces each gives 20, so the total
			// reaches 110 and the block below runs.
			currPieceCount += returnCount;

			// 최대치보다 높아지면
			if( currPieceCount > MaxCount ) {
				// 원래대로
				currPieceCount -= returnCount;

				// 얼마 만큼 입력 가능한지
				int iRemainCount = MaxCount - currPieceCount;

				// 얼마 만큼 조작되어야 하는지
				int iCountToReturn = iRemainCount / newData.decomposition_item_num;

				// 조각 최대치 직전
				// 남아있는 카드는 갯수를 감소
				int iRemainItemCount = newData.itemCount - iCountToReturn;
				newData.itemCount = iCountToReturn;
				// The total becomes 98; the 2 leftover pieces of room stay unused because a card
				// cannot be split.
				currPieceCount += ( iCountToReturn * newData.decomposition_item_num );

				// 해체 카드에 다 안 들어갔으면 왼쪽 목록으로 되돌려야 함.
				if( currSelectItem != null ) {
					// The 3 cards that did not fit go back to the selected inventory row, or to a
					// new inventory row when no row is selected.
					currSelectItem.data.itemCount += iRemainItemCount;
					currSelectItem.Recount();
				}
				else {
					var addData = new ItemData();
					addData.CopyData( newData );
					addData.itemCount = iRemainItemCount;

					var tempObj = GameObject.Instantiate( LoadObj );
					tempObj.transform.parent = listGrid.transform;
					tempObj.transform.InitTransform();
					var listItem = tempObj.GetComponent<UIGuardianCardListItem>();
					listItem.SetData( addData, UIGuardianCardListItem.LISTTYPE.INVEN );
                    guardianCardItemList.Add( listItem );
					SortList( guardianCardItemList );
				}

				bIsOver = true;
			}
		}

        if ( searchData != null ) {
            searchData.data.itemCount += newData.itemCount;
			var searchItem = decompositionCardItemList.Find( s=>s.data.itemUID==searchData.data.itemUID );
			searchItem.Recount();
		}
        else {
			// A trimmed count of zero adds no row.
			if( newData.itemCount > 0 ) {
				var tempObj = GameObject.Instantiate( LoadObj );
				tempObj.transform.parent = decompositionListGrid.transform;
				tempObj.transform.InitTransform();
				var listItem = tempObj.GetComponent<UIGuardianCardListItem>();
				listItem.SetData( newData, UIGuardianCardListItem.LISTTYPE.DECOMPOSITION );
				decompositionCardItemList.Add( listItem );
			}
        }

		if( updateCount ) {
			SortList( guardianCardItemList );
			SortList( decompositionCardItemList );
			pieceNumCounting();
		}

		if( bIsOver ) {
			// The limit warning comes after the accepted part of the card has already been queued.
			CommonUtil.OpenWarningMsg( 20062, MaxCount.ToString() );
			return false;
		}
		return true;
    }

    /// <summary>
    /// Only the first queued row with this itemUID is handled; its whole count goes back to the
    /// inventory row with the same UID, or to a new row if none is left.
    /// </summary>
    public void RemoveDecompositionList( long itemUID ) {
		for ( int i = 0; i < decompositionCardItemList.Count; i ++ ) {
			if ( decompositionCardItemList[i].data.itemUID == itemUID ) {
                currPieceCount -= decompositionCardItemList[i].data.itemCount * decompositionCardItemList[i].data.decomposition_item_num;
                // Clamped because the running total can fall out of step with the rows.
                if (currPieceCount < 0) currPieceCount = 0;

				var inventoryCardData = guardianCardItemList.Find( s=>s.data.itemUID==itemUID );
				if( inventoryCardData != null ) {
					inventoryCardData.data.itemCount += decompositionCardItemList[i].data.itemCount;
					inventoryCardData.Recount();
				}
				else {
					var addData = new ItemData();
                    addData.CopyData( decompositionCardItemList[i].data );
					var tempObj = GameObject.Instantiate( LoadObj );
					tempObj.transform.parent = listGrid.transform;
					tempObj.transform.InitTransform();
					var listItem = tempObj.GetComponent<UIGuardianCardListItem>();
					listItem.SetData( addData, UIGuardianCardListItem.LISTTYPE.INVEN );
                    guardianCardItemList.Add( listItem );
				}

                // DestroyImmediate removes the row before the sort below walks the grid.
                GameObject.DestroyImmediate( decompositionCardItemList[i].gameObject );
                decompositionCardItemList.RemoveAt( i );
                break;
            }
        }

		if ( decompositionCardItemList.Count <= 0 ) {
			warningLabel.gameObject.SetActive( true );
		}

		SortList( guardianCardItemList );
		SortList( decompositionCardItemList );
		pieceNumCounting();
    }

	public void OpenDecompositionPopup() {
		DecompositionPoup.SetActive( true );
	}

	public void OpenBundleSelectPopup() {
		BundleSelectPopup.SetActive( true );
	}

	/// <summary>
	/// Also resets the running piece total, so the limit is checked again from zero.
	/// </summary>
	public void ClearList() {
        currPieceCount = 0;

		var cardCount = guardianCardItemList.Count;
        for ( int i = 0; i < cardCount; i ++ ) {
            // Always removes index 0, so the fixed count taken before the loop stays valid while
            // the list shrinks.
            GameObject.DestroyImmediate( guardianCardItemList[0].gameObject );
            guardianCardItemList.RemoveAt( 0 );
        }
        guardianCardItemList.Clear();

		cardCount = decompositionCardItemList.Count;
		for ( int i =0 ; i < cardCount; i ++ ) {
			GameObject.DestroyImmediate( decompositionCardItemList[0].gameObject );
            decompositionCardItemList.RemoveAt( 0 );
		}
		decompositionCardItemList.Clear();



		foreach ( var item in ObjectManager.instance.playerData.itemList ) {
			if( item.Value.sub_type=="isc_guardian_card" ) {
				if( item.Value.decomposition_item_index != 0 && item.Value.decomposition_item_num != 0 ) {
					var addData = new ItemData();
					// The row holds its own ItemData, so count changes on this screen do not touch
					// the player's item entry.
					addData.CopyData( item.Value );
					var tempObj = GameObject.Instantiate( LoadObj );
					tempObj.transform.parent = listGrid.transform;
					tempObj.transform.InitTransform();
					var listItem = tempObj.GetComponent<UIGuardianCardListItem>();
					listItem.SetData( addData, UIGuardianCardListItem.LISTTYPE.INVEN );
					guardianCardItemList.Add( listItem );
				}
			}
		}

		listGrid.Reposition();
	}

	/// <summary>
	/// Destroys only the first inventory row with this UID.
	/// </summary>
	public void RemoveCardItem( long itemUID ) {
        for ( int i = 0; i < guardianCardItemList.Count; i ++ ) {
            if ( guardianCardItemList[i].data.itemUID == itemUID ) {
                GameObject.DestroyImmediate( guardianCardItemList[i].gameObject );
                guardianCardItemList.RemoveAt( i );
				break;
            }
        }
		SortList( guardianCardItemList );
		SortList( decompositionCardItemList );
    }

    /// <summary>
    /// Recounts from the rows instead of using currPieceCount. The result is what resultPopup is
    /// shown.
    /// </summary>
    public void pieceNumCounting() {
        int total_num = 0;
		for(int i=0 ; i<decompositionCardItemList.Count ; ++i)
		{
			total_num += decompositionCardItemList[i].data.itemCount * decompositionCardItemList[i].data.decomposition_item_num;
		}
		pieceCountLabel.text = total_num + "개 획득 가능";
        currPieceNum = total_num;
    }

    public void OnClickDecompositionBtn() {
		if( decompositionCardItemList.Count > 0 ) {
            List<ItemData> sendItemList = new List<ItemData>();
            for(int i=0 ; i<decompositionCardItemList.Count ; ++i){
                sendItemList.Add(decompositionCardItemList[i].data);
            }
            
            // The piece count is stored on the popup before the send, so it is in place when the
            // popup opens.
            resultPopup.pieceNum = currPieceNum;
            isDecomposing = true;
            //gameoptionwindow를 중첩시켜서 하기 싫어서 여기서 처리함. 
            //나중에 resultWindow에서 다시 열어줌.
            UIGameMenu.instance.OpenUIDirection( UIGameMenu.DIRECTIONTYPE.GUARDIANDECOMPOSITION );
			MiroZa.Network_Send.Instance.C2G_Item_Decomposition_Packet( ITEM_DECOMPOSITION_TYPE.IDT_GUARDIAN_CARD, sendItemList );
		}
		else {
			CommonUtil.OpenWarningMsg( 5017 );
		}
    }






	// Bundle Select
	public void CardBundleSelect( List<int> gradeList, bool resisteredCardCheck=false ) {
		// Starts from the full inventory, so an earlier manual selection is dropped.
		ClearList();

		var deleteList = new List<long>(); // 삭제 하는거 담아두는 거

		int cardListCount = guardianCardItemList.Count;
		for( int i=0 ; i<cardListCount ; ++i ) {
			// With the check on, cards whose guardian index is missing from GuardianList are
			// skipped.
			if( resisteredCardCheck ) {
				VelveVio.GuardianData gd = null;
				// GuardianList - 등록된 카드
				if(ObjectManager.instance.playerData.GuardianList.TryGetValue( guardianCardItemList[i].data.item_Effect.iut_guardian_card[0].guardian_index, out gd ) == false){
					continue;
				}
			}

			bool bIsOver = false;
			for( int j=0 ; j<gradeList.Count ; ++j ) {
				if( guardianCardItemList[i].data.grade == gradeList[j] ) {
					if ( decompositionCardItemList.Count >= 20 ) {
						break;
					}

					var newData = new ItemData();
					newData.CopyData( guardianCardItemList[ i ].data );
					//0개 해체 카드로 쌓임 카드를 처리하므로 이렇게 처리..
					//0개면 카드 의미가 없다고 가정함.
					guardianCardItemList[i].data.itemCount = 0;
					if( !AddDecompositionList( newData, false ) ) {
						bIsOver = true;
						// UIDs are collected and removed after the loop, so the index walk over
						// the fixed count is not disturbed.
						deleteList.Add( newData.itemUID );
						break;
					}
					else {
						deleteList.Add( newData.itemUID );
					}
				}
			}

			// Once the piece limit trims a card, no more cards are added.
			if( bIsOver == true ) {
				break;
			}

			// Reaching 20 inside the inner loop only leaves that loop; this check shows the
			// warning and stops the outer one.
			if ( decompositionCardItemList.Count >= 20 ) {
				CommonUtil.OpenWarningMsg( 5011 );
				break;
			}
		}

		// 제거되야할 목록 제거
		var deleteListCount = deleteList.Count;
		for( int i=0 ; i<deleteListCount ; ++i ) {
			RemoveCardItem( deleteList[i] );
		}

		SortList( guardianCardItemList );
		SortList( decompositionCardItemList );
		pieceNumCounting();
	}



	public void OnRecvDecompositionGuardianCard() {
		// 해체해서. 새로 다시 채워야함.
		OnEnable();
	}



	// 정렬 방법
	// 1 등급 / 같으면 2 이름 / 같으면 3 갯수
	public void SortList( List<UIGuardianCardListItem> cardList ) {
		// Empty lists are skipped, because the grid is chosen from the first element.
		if( cardList.Count <= 0 ) {
			return;
		}

		var guardianTable = (LantaRex.XML_Guardian_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Guardian_Table>();

		// Order is higher grade first, then the first character of the guardian name, then smaller
		// count first. Example: two grade-3 cards with the same initial and counts 5 and 2 are
		// ordered 2 then 5.
		cardList.Sort( (A,B) => {
			if( A.data.grade == B.data.grade ) {
				// Find returns null for a guardian index missing from the table, and the name
				// access below then fails.
				var aInfo = guardianTable.guardian.Find(s=>s.index==A.data.item_Effect.iut_guardian_card[0].guardian_index);
				var bInfo = guardianTable.guardian.Find(s=>s.index==B.data.item_Effect.iut_guardian_card[0].guardian_index);
				char packetA = aInfo.name[0];
				char packetB = bInfo.name[0];
				
				// 같으면 숫자 순
				if( packetA.CompareTo( packetB ) == 0 ) {
					return A.data.itemCount.CompareTo( B.data.itemCount );
				}
				else {
					return packetA.CompareTo( packetB );
				}
			}
			else {
				if( A.data.grade > B.data.grade ) {
					return -1;
				}
				else {
					return 1;
				}
			}
		} );

		UIGrid targetGrid;
		if( cardList[0].listype == UIGuardianCardListItem.LISTTYPE.INVEN ) {
			targetGrid = listGrid;
		}
		else {
			targetGrid = decompositionListGrid;
		}

		var cardListCount = cardList.Count;
		for( int i=0 ; i<cardListCount ; ++i ) {
			// Reparenting away and back appends each child last, so the grid's child order follows
			// the sorted list before Reposition.
			cardList[i].transform.parent = HideObj.transform;
			cardList[i].transform.parent = targetGrid.transform;
			cardList[i].transform.InitTransform();
		}

		targetGrid.Reposition();
	}
}
