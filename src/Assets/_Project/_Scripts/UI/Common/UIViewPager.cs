/*
 * Turns a ScrollRect into a paged view that snaps to the nearest page when a drag ends. Page
 * positions live in points as normalized scroll values from 0 to 1. Start fills them, and
 * InitViews also sizes the content for the children. OnEndDrag and Move animate toward a point
 * through the scroll coroutines, and vertical mode indexes points in reverse because a vertical
 * position of 1 is the top. A finished move updates currentIndex, the optional UIToggleRoot and
 * onPageMoveEnd, and toggle selections call Move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class UIViewPager : MonoBehaviour, IEndDragHandler, IDragHandler
{
    public MoveDirection direction = MoveDirection.Horizontal;
    public LayoutMode layoutMode = LayoutMode.FullPage;
    public ScrollRect scrollView;
    public RectTransform contentRect;
    public float moveSpeed = 0.8f;
    [Range(-1.0f, 1.0F)]
    public float damping = 0;
    public int singlePageCount = 1;
    public bool autoSplit = true;
    public List<float> points;
    private int currentIndex;
    public Action<int> onPageMoveEnd;
    public Action<int,Position> onPageMove;
    /// <summary>
    /// False while a snap coroutine runs, so OnEndDrag starts no second animation until that one
    /// finishes.
    /// </summary>
    private bool isScrollEnd = true;
    public UIToggleRoot uiToggleRoot;
    void Start()
    {
 
        if(layoutMode == LayoutMode.Switch)
        {
            // Switch mode uses exactly two points, the two ends.
            points = new float[2] {0,1}.ToList();
        }
        else if(autoSplit)
        {
            InitViews();
        }
      
        
        if(uiToggleRoot != null)
            uiToggleRoot.SetToggleSelect(page =>
            {
                Move(page); 
            });
  
    }
    void Update()
    {
 

    }

    public void InitViews()
    {

        // FullPage gets one point per child; other modes use two fewer. For example, 6 children
        // give the 4 points 0, 1/3, 2/3 and 1.
        points = layoutMode == LayoutMode.FullPage ? HUIUtils.SplitNumToRange(contentRect.childCount).ToList() : HUIUtils.SplitNumToRange(contentRect.childCount - 2).ToList();

        Vector2 sizeDelta = scrollView.GetComponent<RectTransform>().sizeDelta;
        if (direction == MoveDirection.Horizontal )
        {
            // Content width is the viewport width per page times the child count. For example, 800
            // wide with 2 per page and 6 children gives 2400.
            contentRect.sizeDelta = new Vector2(sizeDelta.x / singlePageCount * contentRect.childCount, sizeDelta.y);
            scrollView.horizontalNormalizedPosition = 0;
        }
        else
        {
            contentRect.sizeDelta = new Vector2(sizeDelta.x, sizeDelta.y / singlePageCount * contentRect.childCount);
            scrollView.verticalNormalizedPosition = 1;
        }

    }


    public void SetOnPageChangeListener(OnPageChangeListener listener)
    {

    }
    //滑动结束
    public void OnEndDrag(PointerEventData eventData)
    {
        if (isScrollEnd)
        {

            if (direction == MoveDirection.Horizontal)
            {
                float pagePoint = points[currentIndex];
                
          
                // For example, with damping 0.2, the current page at 0.5 and release at 0.6,
                // 0.6*0.8 = 0.48 snaps back to 0.5 among the points 0, 0.5 and 1.
                float movePoint = scrollView.horizontalNormalizedPosition >= pagePoint ? scrollView.horizontalNormalizedPosition * (1 - damping) : scrollView.horizontalNormalizedPosition * (1 + damping);
                float focusPoint = HUIUtils.LimitDistence(movePoint, points.ToArray());
                StartCoroutine(MoveScrollHorizontal(focusPoint));
            }
            else
            {
                // Vertical positions run from 1 at the top to 0 at the bottom, so page i is read
                // from the mirrored end of points.
                float pagePoint = points[points.Count - 1 - currentIndex];
              
                float movePoint = scrollView.verticalNormalizedPosition > pagePoint ? scrollView.verticalNormalizedPosition * (1 - damping) : scrollView.verticalNormalizedPosition * (1 + damping);
                float focusPoint = HUIUtils.LimitDistence(movePoint, points.ToArray());
                StartCoroutine(MoveScrollVertical(focusPoint));
            }

        }

    }

    public void MoveTop()
    {
        // Sets both axes to 1, which is the top vertically but the right end horizontally.
        scrollView.horizontalNormalizedPosition = 1;
        scrollView.verticalNormalizedPosition =1;
    }
    public void Move(int index)
    {
        if (direction == MoveDirection.Horizontal)
        {
            // index must lie within points, or the list access throws.
            StartCoroutine(MoveScrollHorizontal(points[index]));

        }
        else
        {
            StartCoroutine(MoveScrollVertical(points[points.Count - index - 1]));
        }


    }
    IEnumerator MoveScrollHorizontal(float target)
    {
        isScrollEnd = false;
        float current = scrollView.horizontalNormalizedPosition;
        float currentTime = Time.time;
        while (scrollView.horizontalNormalizedPosition != target)
        {
            int  index = 0;
            // Uses the position before this frame's Lerp step, unlike the vertical coroutine.
            float value = HUIUtils.LimitDistence(scrollView.horizontalNormalizedPosition, points.ToArray());
            index = points.IndexOf(value);
            // The Lerp fraction is elapsed time times moveSpeed. With 0.8 it reaches 1 after 1.25
            // s, and Lerp clamps beyond that.
            scrollView.horizontalNormalizedPosition = Mathf.Lerp(current, target, (Time.time - currentTime) * moveSpeed);
            if (onPageMove != null)
            {
                onPageMove(index, new Position(scrollView.horizontalNormalizedPosition, scrollView.verticalNormalizedPosition));
            }

            // The 0.003 tolerance ends the loop once close enough, so the exact inequality above
            // need not be met by interpolation.
            if (Math.Abs(scrollView.horizontalNormalizedPosition - target) < 0.003f)
            {
                scrollView.horizontalNormalizedPosition = target;
                isScrollEnd = true;
                OnPageMoveEnd(index);
                break;
            }
            yield return new WaitForSeconds(0);
        }
        // Also cleared when the loop never ran because the position already equalled target; in
        // that case no end event fires.
        isScrollEnd = true;
    }
    IEnumerator MoveScrollVertical(float target)
    {
        isScrollEnd = false;
        float current = scrollView.verticalNormalizedPosition;
        float currentTime = Time.time;
        while (scrollView.verticalNormalizedPosition != target)
        {
            scrollView.verticalNormalizedPosition = Mathf.Lerp(current, target, (Time.time - currentTime) * moveSpeed);
            int index = 0;
            float value = HUIUtils.LimitDistence(scrollView.verticalNormalizedPosition, points.ToArray());
            index = points.Count - 1 - points.IndexOf(value);
            // Unlike the horizontal coroutine, this goes through the overridable OnPageMove.
            OnPageMove(index, new Position(scrollView.horizontalNormalizedPosition, scrollView.verticalNormalizedPosition));
            if (Math.Abs(scrollView.verticalNormalizedPosition - target) < 0.003f)
            {
                scrollView.verticalNormalizedPosition = target;
                isScrollEnd = true;
                OnPageMoveEnd(index);
                break;
            }
            yield return new WaitForSeconds(0);
        }
        isScrollEnd = true;


    }


    public void OnDrag(PointerEventData eventData)
    {
        // Reports the nearest page while dragging, without changing currentIndex.
        int index = 0;
        if (direction == MoveDirection.Horizontal)
        {
            float value = HUIUtils.LimitDistence(scrollView.horizontalNormalizedPosition, points.ToArray());
            index = points.IndexOf(value);
        }
        else
        {
            float value = HUIUtils.LimitDistence(scrollView.verticalNormalizedPosition, points.ToArray());
            index = points.Count - 1 - points.IndexOf(value);
        }
        if (onPageMove != null)
        {
            onPageMove(index, new Position(scrollView.horizontalNormalizedPosition, scrollView.verticalNormalizedPosition));
        }

    }

    public void SetViewPagerEvent(Action<int,Position> onPageMove, Action<int> onPageMoveEnd)
    {
        this.onPageMove = onPageMove;
        this.onPageMoveEnd = onPageMoveEnd;
    }
    protected virtual void OnPageMove(int page, Position position)
    {
        if (onPageMove != null)
        {
            onPageMove(page, position);
        }
    }

    protected virtual void OnPageMoveEnd(int page)
    {
        // Becomes the reference page that OnEndDrag uses for damping next time.
        currentIndex = page;
        if(uiToggleRoot!=null)
        uiToggleRoot.SetToggleIndex(page);
        if (onPageMoveEnd != null)
        {
            onPageMoveEnd(page);
        }
     
    }
  


    public int[] GetAdjoinPage(float value)
    {
        int[] pages = new int[2];
        float abs = HUIUtils.LimitDistence(value, points.ToArray());
        int index = points.IndexOf(abs);
        pages[0] = index;
        // Picks the neighbour on the side of value. For example, points 0, 0.5, 1 and value 0.6
        // give {1, 2}. A value exactly on a point gives index-1, which is -1 at the first page.
        if (value > abs)
        {
            pages[1] = index + 1;
        }
        else
        {
            pages[1] = index - 1;
        }
        return pages;
    }
    public int GetLimitPage(float value)
    {
        float abs = HUIUtils.LimitDistence(value, points.ToArray());
        int index = points.IndexOf(abs);
        return index;
    }

    public enum MoveDirection
    {

        Horizontal,
        Vertical
    }

    public enum LayoutMode {
        FullPage,
        Grid,
        Switch
    }

}
